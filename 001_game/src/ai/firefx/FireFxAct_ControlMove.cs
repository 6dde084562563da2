/*
 * Lets held move input steer the host for a limited time through a PushMoveRunner kept in a
 * per-run Context. OnStart configures and enters the runner for the entity flagged isHost. It
 * finishes at once instead when stopOnRelease is set and no move input is held. Each OnUpdate then
 * does one of three things: it completes the run, it advances the runner while move input exists,
 * or it pauses the runner. Clean exits the runner along with the context.
 */
using game.ai.entity;
using game.ai.runner;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.mathTools;
using UnityEngine;

namespace game.ai.firefx
{
    [TreeAttribute("fx:controlmove", ScriptUsage.PluginExecute)]
    public sealed class FireFxAct_ControlMove : FirefxAction
    {
        public float forcast;
        public float speed;
        public float duration;
        public bool updateOrient = true;
        public bool stopOnRelease;

        #region Nested type: Context

        sealed class Context : BTContext
        {
            internal double startTime;

            void clear()
            {
                runner.Exit();
            }

            protected override void Clean()
            {
                base.Clean();
                clear();
            }

            internal PushMoveRunner runner = new();
        }

        #endregion

        #region Nested type: Delegate

        /// <summary>
        /// Destination callback for the runner. It gives the Move operation's world point while one
        /// is held, otherwise the forward vector rotated by the entity's orientation, and it
        /// returns true in both cases.
        /// </summary>
        static bool get_destiny(IModelEntity entity, out Vector3 dst)
        {
            if (entity.operation.TryGet(OperationCode.Move, out var vo))
            {
                dst = vo.world;
                return true;
            }

            dst = VectorMath.Rotate(Vector3.forward, entity.orientation);
            return true;
        }

        #endregion

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (in_stop_mode(input.host))
            {
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            // Only the entity flagged isHost is driven by the runner; for any other entity the
            // runner is exited instead of entered.
            if (input.host.isHost)
            {
                ctx.runner.SetEntity(input.host, speed).SetGetDestinyCallBack(get_destiny).SetUpdateOrient(updateOrient)
                   .SetUpdateAnimator(false).Enter();
            }
            else
            {
                ctx.runner.Exit();
            }

            ctx.startTime = input.now;
            ctx.status = CompStatus.RUNING;
        }

        /// <summary>
        /// Returns true only when stopOnRelease is set and the host holds no Move operation.
        /// </summary>
        bool in_stop_mode(IModelEntity entity)
        {
            if (!stopOnRelease) return false;
            // 是否停止移动
            if (!entity.operation.TryGet(OperationCode.Move, out var vo))
            {
                return true;
            }
            return false;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                var found = input.host.operation.TryGet(OperationCode.Move, out _);
                // Order matters here: a release with stopOnRelease ends the run before the
                // duration check runs. The duration also ends it while input is still held; for
                // example, with duration 2 started at 10, an update at 12.1 completes.
                if (!found && stopOnRelease)
                {
                    ctx.status = CompStatus.COMPLETE;
                }
                else if (input.now - ctx.startTime > duration)
                {
                    ctx.status = CompStatus.COMPLETE;
                }
                else if (found)
                {
                    ctx.runner.Update(input.now);
                }
                else
                {
                    ctx.runner.Pause();
                }
            }

            if (ctx.status != CompStatus.RUNING)
                return BehaviorStatus.Success;
            return BehaviorStatus.Failure;
        }
    }
}
