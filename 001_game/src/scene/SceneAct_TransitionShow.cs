/*
 * Opens the named transition panel, registers progress slots on the entity's load data and stores
 * the panel there for the hide action to read. A coroutine kept in the per-input context waits
 * until the panel is active and done fading, and builds a Lua-driven loader bar on the panel's
 * view when the Lua file is found. It then waits extraWait seconds of unscaled time. If the panel
 * fails to open, the action completes immediately with no slots added.
 */
using game.mediator;
using pure.behavior;
using pure.database.tree;
using pure.lua;
using pure.stateMachine.machine;
using System.Collections;
using UnityEngine;

namespace game.scene
{
    [CpxAction("sce:show_transition")]
    public sealed class SceneAct_TransitionShow : CpxAction
    {
        public string panel;
        public string luaFile;
        public float extraWait;
        /// <summary>
        /// Copied to the entity's outputPrint before the first Print call.
        /// </summary>
        public bool supportOutput;
        public string[] slots;
        class Context : RpxContext
        {
            public MediatorCore panel;
            public IEnumerator process;
            protected override void Clean()
            {
                panel = null;
                process = null;
            }
        }
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            var scene = input.GetEntity<SceneEntity>();
            scene.outputPrint = supportOutput;
            scene.Print("SceneAct_TransitionShow OnStart");
            ctx.panel = PanelManager.Open(panel);
            if (ctx.panel == null)
            {
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            var ld = scene.loadData;
            // Each name becomes a progress slot; slots must not be null, since it is iterated
            // directly.
            foreach (var slot in slots)
            {
                ld.AddSlot(slot);
            }

            ld.transitionPanel = ctx.panel;
            ctx.status = CompStatus.RUNING;
            ctx.process = process(ctx, input.GetEntity<SceneEntity>());
        }

        IEnumerator process(Context ctx, SceneEntity scene)
        {
            while (!ctx.panel.active)
            {
                yield return null;
            }

            while (ctx.panel.fading)
            {
                yield return null;
            }

            var view = ctx.panel.view;
            if (view && LuaManager.TryGet(luaFile, out var lua))
            {
                scene.loadData.progressBar = new LuaLoaderBar(view, lua);
            }
            // Waits below about 0.0001 seconds are skipped; with extraWait 1.5 the coroutine
            // yields until unscaled time passes the start time plus 1.5.
            if (extraWait > 0.0001f)
            {
                var time = Time.unscaledTime + extraWait;
                while (Time.unscaledTime < time)
                {
                    yield return null;
                }
            }
        }
        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {

            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.RUNING)
            {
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
