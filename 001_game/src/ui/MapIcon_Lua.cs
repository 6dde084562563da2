/*
 * Creates a map icon whose visibility is decided by Lua. The constructor makes a Lua instance
 * through its "new" function, caches the onEnter, onExit and onUpdate functions, takes a pooled
 * prefab and sets its label text. Enter calls onEnter, and UpdateNow shows the icon only when the
 * host is in the style's range and onUpdate returns true. Exit calls onExit and then disposes
 * every Lua reference before the base cleanup.
 */
using game.ai.entity;
using pure;
using pure.lua;
using pure.stateMachine;
using pure.utils.memory;
using UnityEngine;
using XLua;

namespace game.ui
{
    public class MapIcon_Lua : MapIconBase
    {
        private MapStyle _style;
        private LuaTable _lua;
        private LuaFunction _on_enter;
        private LuaFunction _on_exit;
        private LuaFunction _on_update;

        public MapIcon_Lua(string name, ISceneObject en, MapContainer_Dll con, MapStyle st, string tb, bool rt) :
            base(en, con, rt, -1)
        {
            _style = st;
            if (!string.IsNullOrEmpty(tb))
            {
                // With no table name no Lua is created, and since get_visible requires onUpdate,
                // the icon then never becomes visible.
                LuaManager.TryCreateInstance(tb, out _lua, "new");
                if (_lua != null)
                {
                    _lua.TryGet("onEnter", out _on_enter);
                    _lua.TryGet("onExit", out _on_exit);
                    _lua.TryGet("onUpdate", out _on_update);
                }
            }

            var go = GameObjectPool.Get(st.prefab, LifeMode.LongLife);
            transform = go.GetComponent<RectTransform>();

            var trans = go.GetComponentInChildren<TextBase>();
            if (trans)
            {
                trans.text = name;
            }
        }


        public override void Enter()
        {
            base.Enter();
            if (_on_enter != null)
            {
                _on_enter.Action(_lua, this, entity.id);
            }
        }

        public override bool UpdateNow(double now, IModelEntity host)
        {
            // Stores the visibility in active as well as returning it.
            return active = get_visible(host);
        }

        private bool get_visible(ISceneObject host)
        {
            var rg = _style.range;
            if (!rg.InRange(host.position, entity.position))
                return false;
            // onUpdate receives the Lua instance, this icon, the entity id and the host id.
            return _on_update != null && _on_update.Func<LuaTable, MapIconBase, long, long, bool>(_lua, this,
                entity.id, host.id);
        }

        public override void Exit()
        {
            // onExit runs before anything is disposed. Each field is set to null afterwards, so a
            // second Exit calls no disposed function.
            if (_on_exit != null)
            {
                _on_exit.Action(_lua, this, entity.id);
                _on_exit.Dispose();
                _on_exit = null;
            }

            if (_on_enter != null) _on_enter.Dispose();
            if (_on_update != null) _on_update.Dispose();
            _on_enter = null;
            _on_update = null;
            if (_lua != null) _lua.Dispose();
            _lua = null;
            base.Exit();
        }
    }
}
