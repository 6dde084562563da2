/*
 * Jumps the entity along a jump path with a pooled tween runner. The path comes from the
 * blackboard's jump point if one is set, otherwise from a jump area at the entity's position,
 * otherwise from the nav scene. With no path, the action completes at once. Update ticks the
 * runner and completes when it is done, and the context's Clean exits any runner still held.
 */
using game.ai.entity;
using game.ai.runner;
using game.mono.mono;
using game.physic;
using pure.behavior;
using pure.database.tree;
using pure.physic;
using pure.stateMachine;
using pure.stateMachine.machine;
using UnityEngine;

namespace game.ai.machine
{
    [CpxAction("jump")]
    public class AIAct_Jump : CpxAction
    {
        private sealed class Context : RpxContext
        {
            /// <summary>
            /// Held only while the jump is running, and set to null when it ends.
            /// </summary>
            internal TweenJumpRunner runner;

            protected override void Clean()
            {
                if (runner != null) {
                    runner.Exit();
                    runner = null;
                }
            }
        }

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            var model = input.GetEntity<IModelEntity>();
            // A blackboard value takes priority over any searched path.
            var point = input.control.blackboard.Get<NavCppJumPath>(AIMachineParameter.BB_JUMP_POINT)
                     ?? find_path(model);

            if (point != null)
            {
                ctx.runner = TweenJumpRunner.Get();
                ctx.runner.Set(model, point);
                ctx.runner.Enter();
                ctx.status = CompStatus.RUNING;
            }
            else
            {
                ctx.status = CompStatus.COMPLETE;
            }
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.RUNING) {
                ctx.runner.Tick(input.now);
                if (ctx.runner.Done) {
                    ctx.runner.Exit();
                    ctx.runner = null;
                    ctx.status = CompStatus.COMPLETE;
                }
            }

            return ctx.status.Get();
        }

        private static NavCppJumPath find_path(IMovable model)
        {
            var pos = model.position;
            var area = JumpArea_Dll.FindArea(pos);
            if (area) {
                // The head is set on the clone, not on the path the area returned.
                return area.FindPath(pos).Clone().SetHead(model.position);
            }

            // The point starts null; if the nav scene does not fill it, start completes without
            // jumping.
            NavCppJumPath point = null;
            model.navScene.TryFindJumpPath(model.position, ref point);
            return point;
        }
    }
}
