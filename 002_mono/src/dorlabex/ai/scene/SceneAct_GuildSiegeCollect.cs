/*
 * Scene action that runs a timed collection bar driven by a Lua module. OnStart records start and
 * due times, loads the module, looks up its show, tick and close functions and calls show with the
 * host id. Each OnUpdate first cancels the bar if the followed character moves, turns, attacks or
 * was just hit. Otherwise it calls tick with the elapsed time and duration, or, once the due time
 * is reached, completes and calls close. OnStop calls close again with 0, and Context.Clean
 * disposes the Lua objects.
 */
using game.ai.machine;
using game.ai.scenetree;
using game.lua;
using game.manager;
using pure.behavior;
using pure.database.tree;
using pure.lua;
using pure.stateMachine;
using XLua;

namespace dorlabex.ai.scene
{
    public sealed class SceneAct_GuildSiegeCollect : SceneActBase
    {
        public float duration;
        public string lua;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var context = GetContext<Context>(input);
            context.status = CompStatus.RUNING;
            // Example: duration 3 started at now 10 gives due 13; at now 11.5 tick receives 1.5
            // and 3.
            context.due = input.now + duration;
            context.start = input.now;
            context.lua = LuaManager.Require<LuaTable>(this.lua);
            // A missing module leaves all three functions null, and each later call is skipped by
            // its own check.
            if (context.lua)
            {
                context.lua.TryGet("show", out context.show);
                context.lua.TryGet("tick", out context.tick);
                context.lua.TryGet("close", out context.close);
            }
            
            if (context.show)
                context.show.Action(context.lua, input.host.id);
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            Context context = GetContext<Context>(input);

            if (context.status == CompStatus.RUNING)
            {
                // 角色如果发生了转向或移动, 终止读条
                var master = SceneCenter.followTarget as game.ai.entity.IModelEntity;
                if (master != null)
                {
                    game.ai.entity.OperationVO opt = default;
                    // Either operation present, attack mode, or a break frame within one frame of
                    // the current frame ends the bar without calling close here.
                    if (master.operation.TryGet(game.ai.entity.OperationCode.Locate, out opt)
                        || master.operation.TryGet(game.ai.entity.OperationCode.Move, out opt)
                        || master.mode == game.mono.data.ActionMode.Attack
                        || System.MathF.Abs(master.hitCollection.breakFrame - master.time.frame) <= 1)
                        context.status = CompStatus.COMPLETE;
                }
            }

            if (context.status == CompStatus.RUNING)
            {
                // Elapsed time since start, passed to tick; the due check itself uses absolute
                // time.
                var now = input.now - context.start;
                if (input.now >= context.due)
                {
                    context.status = CompStatus.COMPLETE;
                    if (context.close)
                        context.close.Action(context.lua, input.host.id);
                }
                else if (context.tick)
                    context.tick.Action(context.lua, now, duration);
            }

            return context.status.Get();
        }

        protected override void OnStop(SceneInput input, SceneOutput output)
        {
            base.OnStop(input, output);

            var context = GetContext<Context>(input);
            // Runs whenever the node stops, whether or not close already ran at the due time, with
            // 0 in place of the host id.
            if (context.close)
                context.close.Action(context.lua, 0);
        }

        private class Context : BTContext
        {
            internal double due, start;
            internal LuaTable lua;
            internal LuaFunction show;
            internal LuaFunction tick;
            internal LuaFunction close;

            /// <summary>
            /// Disposes the functions and the table before dropping them so the Lua references are
            /// released when the context is reused.
            /// </summary>
            protected override void Clean()
            {
                base.Clean();
                due = 0;
                if (show)
                    show.Dispose();
                if (tick)
                    tick.Dispose();
                if (close)
                    close.Dispose();
                if (lua)
                    lua.Dispose();
                close = tick = show = null;
                lua = null;
            }
        }
    }
}
