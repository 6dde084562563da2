/*
 * Opens the panels for the entity's scene type once no scene lockers remain, then calls a Lua
 * module's start function if one is configured. OnStart stores the open coroutine in the per-input
 * context, and each update steps it by hand, completing when it ends. The Lua table and function
 * are cached on the action instance and shared by every input.
 */
using game.mediator;
using pure.behavior;
using pure.database.tree;
using pure.lua;
using pure.stateMachine.machine;
using pure.utils.debug;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;

namespace game.scene
{
    [CpxAction("sce:open_panel")]
    public class SceneAct_OpenPanel : CpxAction
    {
        public string luaFile;

        private LuaFunction _call;
        private LuaTable _lua;
        private class Context : RpxContext
        {
            public IEnumerator process;
        }
        /// <summary>
        /// Requires the module named by luaFile and caches its start function; returns true only
        /// when that function is cached, and an empty luaFile gives false.
        /// </summary>
        private bool get_lua(out LuaTable self, out LuaFunction call)
        {
            if (!_call && !string.IsNullOrEmpty(luaFile))
            {
                var luaKey = LuaManager.GetLuaKey(luaFile);
                _lua = LuaManager.Require<LuaTable>(luaKey);
                if (_lua != null)
                {
                    _call = _lua.Get<LuaFunction>("start");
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

        IEnumerator open_panel(SceneEntity scene)
        {
            // Panels open only after the locker count reaches zero; while any lock is held the
            // action stays running.
            while(SceneManager.GetLockerCount() > 0)
            {
                yield return null;
            }
            PanelManager.OpenBySceneType(scene.sceneType);

            if (get_lua(out var self, out var call))
            {
                call.Action(self);
            }
        }

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ent = input.GetEntity<SceneEntity>();
            ent.Print("SceneAct_OpenPanel OnStart");
            var ctx = GetContext<Context>(input);
            ctx.process = open_panel(ent);
            ctx.status = CompStatus.RUNING;
        }
        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                // The panel opens during the same MoveNext call that ends the coroutine.
                if (ctx.process != null && !ctx.process.MoveNext())
                {
                    ctx.process = null;
                    ctx.status = CompStatus.COMPLETE;
                }
            }
            
            return ctx.status.Get();
        }
    }
}
