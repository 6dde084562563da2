/*
 * Runs a timed collect bar for a scene host, driving a Lua UI module through its show, tick and
 * close functions. Start loads the module, caches those functions in a per-run context and sets a
 * due time duration later. Each update first ends the bar if the followed player moves, fires, is
 * dead or was just interrupted. While the bar is still running, update reports elapsed time to
 * tick, or, once the due time passes, calls close with the host and the throne's two entity ids.
 * Stopping the action calls close again with 0.
 */
using game.ai.scenetree;
using pure.behavior;
using pure.database.tree;
using pure.lua;
using pure.stateMachine;
using XLua;

namespace dorlabex.ai.scene {
    /// <summary>罗兰王座的收复读条。</summary>
    public sealed class SceneAct_RolandCollect : SceneActBase {
        private sealed class Context : BTContext {
            internal double due;
            internal double start;
            internal LuaTable lua;
            internal LuaFunction show, tick, close;

            /// <summary>
            /// Clean disposes the Lua references and clears due so the context can be reused; start
            /// is set again by OnStart.
            /// </summary>
            protected override void Clean() {
                base.Clean();
                due = 0;
                show?.Dispose();
                tick?.Dispose();
                close?.Dispose();
                lua?.Dispose();
                show = tick = close = null;
                lua = null;
            }
        }

        public float duration;
        public string lua;

        protected override void OnStart(SceneInput input, SceneOutput output) {
            var context = GetContext<Context>(input);
            context.status = CompStatus.RUNING;
            context.due = input.now + duration;
            context.start = input.now;

            // If the module fails to load, the function fields stay null and each ?. call below is
            // skipped, so the bar still times out without any UI.
            context.lua = LuaManager.Require<LuaTable>(lua);
            if (context.lua) {
                context.lua.TryGet("show", out context.show);
                context.lua.TryGet("tick", out context.tick);
                context.lua.TryGet("close", out context.close);
            }
            context.show?.Action(context.lua);
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output) {
            var context = GetContext<Context>(input);

            if (context.status == CompStatus.RUNING) {
                // 玩家有操作、处于特定动作或刚被打断时, 读条结束
                if (game.manager.SceneCenter.followTarget is game.ai.entity.IModelEntity player) {
                    game.ai.entity.OperationVO operation = default;
                    if (player.operation.TryGet(game.ai.entity.OperationCode.Move, out operation) ||
                        player.operation.TryGet(game.ai.entity.OperationCode.Fire, out operation) ||
                        player.mode == game.mono.data.ActionMode.Dead ||
                        System.MathF.Abs(player.hitCollection.breakFrame - player.time.frame) <= 1f) {
                        context.status = CompStatus.COMPLETE;
                    }
                }
            }
            if (context.status == CompStatus.RUNING) {
                // 落位等待中: start 跟随推进, 一站稳读条才从 0 起
                if (!server.RolandThroneBridge.ShowCollect(input.host.id)) {
                    // due stays fixed from OnStart, so time spent waiting here still counts toward
                    // completion; only the elapsed value passed to tick restarts.
                    context.start = input.now;
                }

                double elapsed = input.now - context.start;
                // With duration 3 and a start at now 10, any update at now 13 or later completes
                // the bar. Earlier updates pass elapsed and duration to tick.
                if (input.now >= context.due) {
                    context.status = CompStatus.COMPLETE;
                    if (context.close) {
                        var throne = server.RolandThroneBridge.instance;
                        // Without a throne instance, close receives only the Lua table, and the
                        // method returns at once.
                        if (!throne) {
                            context.close.Action(context.lua);
                            return context.status.Get();
                        }
                        var entityL = throne.entityL;
                        var entityR = throne.entityR;
                        // A missing left or right entity is passed as id 0.
                        context.close.Action(
                            context.lua,
                            input.host.id,
                            entityL != null ? entityL.id : 0,
                            entityR != null ? entityR.id : 0);
                    }
                } else {
                    context.tick?.Action(context.lua, elapsed, duration);
                }
            }

            return context.status.Get();
        }
        protected override void OnStop(SceneInput input, SceneOutput output) {
            base.OnStop(input, output);
            var context = GetContext<Context>(input);
            // close is called here with a 0 argument whenever it was bound, even if update already
            // called it when the bar finished.
            context.close?.Action(context.lua, 0);
        }
    }
}
