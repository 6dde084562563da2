/*
 * Bridges mediator lifecycle hooks to a Lua table created from the setting's Lua file. The table
 * and its handler functions are created on the first hook call through ensure_lua. Each hook then
 * calls its function, when present, with the table as the first argument. Lua errors are logged
 * and not rethrown, and OnDestroy disposes every function reference after calling onDestroy.
 */
using System;
using game.mediator.enums;
using game.mediator.interfaces;
using game.mediator.setting;
using pure.lua;
using pure.utils.debug;
using XLua;

namespace game.mediator.comp
{
    public sealed class MediatorComp_Lua : MediatorCompCore
    {
        private LuaTable _lua;
        private LuaFunction _on_show, _on_hide, _on_init, _on_destory, _on_pause, _on_resume, _is_releted_scene,
            _on_visible;

        internal LuaTable lua => _lua;

        private readonly string _luafile;

        /// <summary>
        /// Creation is attempted while _lua tests false. If creation or a lookup throws, the error
        /// is logged, and later hooks retry as long as _lua is still unset.
        /// </summary>
        private void ensure_lua()
        {
            if (_lua) return;
            try
            {
                LuaManager.TryCreateInstance(_luafile, out _lua);
                _lua.TryGet("onShow", out _on_show);
                _lua.TryGet("onHide", out _on_hide);
                _lua.TryGet("onInit", out _on_init);
                _lua.TryGet("onDestroy", out _on_destory);
                _lua.TryGet("onPause", out _on_pause);
                _lua.TryGet("onResume", out _on_resume);
                _lua.TryGet("onVisible", out _on_visible);
                _lua.TryGet("isRelatedToScene", out _is_releted_scene);
            }
            catch (Exception e)
            {
                GlobalLogger.Error(e);
            }
        }

        internal MediatorComp_Lua(MediatorCore med, PanelSetting_Lua setting) : base(med, setting)
        {
            _luafile = setting.luaFile;
        }

        /// <summary>
        /// Missing functions are skipped. The table is passed first so the Lua function receives
        /// its instance as self.
        /// </summary>
        private void try_call(LuaFunction call)
        {
            if (!call) return;
            try
            {
                call.Action(_lua);
            }
            catch (Exception e)
            {
                GlobalLogger.Error(e);
            }
        }

        private void try_call<T>(LuaFunction call, T o)
        {
            if (!call) return;
            try
            {
                call.Action(_lua, o);
            }
            catch (Exception e)
            {
                GlobalLogger.Error(e);
            }
        }

        private void try_call<T1, T2>(LuaFunction call, T1 arg1, T2 arg2)
        {
            if (!call) return;
            try
            {
                call.Action(_lua, arg1, arg2);
            }
            catch (Exception e)
            {
                GlobalLogger.Error(e);
            }
        }

        public override void OnShow(object obj, object position, ShowHidePhase phase)
        {
            // ensure_lua runs in every phase, so the instance exists even when this phase does not
            // call onShow; the script gets obj and position.
            ensure_lua();

            if (phase == showPhase)
            {
                try_call(_on_show, obj, position);
            }
        }

        public override void OnHide(object obj, ShowHidePhase phase)
        {
            ensure_lua();

            if (phase == hidePhase)
            {
                try_call(_on_hide, obj);
            }
        }

        public override void OnInit()
        {
            ensure_lua();

            // onInit and onDestroy receive the host mediator, while onPause and onResume get only
            // the table.
            try_call(_on_init, mediator);
        }

        public override void OnDestroy()
        {
            ensure_lua();

            try_call(_on_destory, mediator);

            _on_show?.Dispose();
            _on_hide?.Dispose();
            _on_init?.Dispose();
            _on_destory?.Dispose();
            _on_pause?.Dispose();
            _on_resume?.Dispose();
            _is_releted_scene?.Dispose();
            _on_visible?.Dispose();
            // The fields are cleared after disposing, so later hooks find no function and skip the
            // call; _lua itself is kept.
            _on_show =
                _on_hide =
                    _on_init =
                        _on_destory =
                            _on_pause =
                                _on_resume =
                                    _is_releted_scene =
                                        _on_visible =
                                            null;
        }

        public override void OnPause()
        {
            ensure_lua();

            try_call(_on_pause);
        }

        public override void OnResume()
        {
            ensure_lua();

            try_call(_on_resume);
        }

        public override void OnVisibleChange(bool val)
        {
            ensure_lua();

            try_call(_on_visible, val);
        }

        /// <summary>
        /// Returns true when the script defines no isRelatedToScene, and otherwise the script's
        /// answer for sceneType. A script error is logged and counts as false.
        /// </summary>
        public bool isRelatedToScene(int sceneType)
        {
            ensure_lua();

            try
            {
                return _is_releted_scene == null ||
                       _is_releted_scene.Func<LuaTable, int, bool>(_lua, sceneType);
            }
            catch (Exception e)
            {
                GlobalLogger.Error(e);
            }

            return false;
        }
    }
}
