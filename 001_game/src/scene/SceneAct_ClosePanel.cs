/*
 * Closes the panels tied to the entity's scene type, optionally calls a Lua module's stop
 * function, then holds the action in the running state until a configured delay has passed. The
 * Lua table and function are looked up once per action instance and cached in fields shared by
 * every input that runs it. The due time lives in each input's own context.
 */
using game.mediator;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.lua;
using pure.stateMachine.machine;
using pure.utils.debug;
using System;
using XLua;

namespace game.scene
{
    [CpxAction("sce:close_panel")]
    public class SceneAct_ClosePanel : CpxAction
    {
        public string luaFile;
        public float delay;

        private LuaFunction _call;
        private LuaTable _lua;
        private class Context : RpxContext
        {
            public double duetime;
        }
        /// <summary>
        /// Resolves luaFile through LuaManager and caches the module table and its stop function;
        /// returns true only when a callable function is cached, so an empty luaFile yields false.
        /// </summary>
        private bool get_callback(out LuaTable self, out LuaFunction call)
        {
            if (!_lua && !string.IsNullOrEmpty(luaFile))
            {
                var luaKey = LuaManager.GetLuaKey(luaFile);
                _lua = LuaManager.Require<LuaTable>(luaKey);
                if (_lua != null)
                {
                    _call = _lua.Get<LuaFunction>("stop");
                }

                if (_call == null)
                {
                    GlobalLogger.Error(luaFile + " has no lua call start");
                }
            }

            self = _lua;
            call = _call;
            return call != null;
        }

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ent = input.GetEntity<SceneEntity>();
            ent.Print("SceneAct_ClosePanel OnStart");
            PanelManager.CloseBySceneType(ent.sceneType);

            var ctx = GetContext<Context>(input);
            // Deadline on the same clock as input.now: with delay 0.5 and now 10.0 the action
            // completes on the first update after 10.5.
            ctx.duetime = input.now + delay;
            ctx.status = CompStatus.RUNING;

            if (get_callback(out var self, out var call))
            {
                call.Action(self);
            }
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (input.now > ctx.duetime)
            {
                ctx.status = CompStatus.COMPLETE;
            }
            return ctx.status.Get();
        }
    }
}
