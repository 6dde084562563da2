/*
 * Turns the host toward its held move input for a fixed duration. OnStart records the start time.
 * Until more than duration has elapsed, each OnUpdate calls LookAt on the Move operation's world
 * point. It does so only for the entity flagged isHost and only while a Move operation exists, so
 * frames without input leave the orientation unchanged.
 */
using game.ai.entity;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using UnityEngine;

namespace game.ai.firefx
{
    [TreeAttribute("fx:controlorient", ScriptUsage.PluginExecute)]
    public sealed class FireFxAct_ControlOrient : FirefxAction
    {
        public string notifier;
        public float notifyInterval;
        public float duration;

        #region Nested type: Context

        sealed class Context : BTContext
        {
            internal double startTime;
        }

        #endregion

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.startTime = input.now;
            ctx.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                var host = input.host;
                // The elapsed check comes first, so the update that crosses duration completes
                // without turning.
                if (input.now - ctx.startTime > duration)
                {
                    ctx.status = CompStatus.COMPLETE;
                }
                else
                {
                    if (host.isHost && host.operation.TryGet(OperationCode.Move, out var vo))
                    {
                        host.LookAt(vo.world);
                    }
                }
            }

            if (ctx.status != CompStatus.RUNING)
                return BehaviorStatus.Success;
            return BehaviorStatus.Failure;
        }
    }
}
