/*
 * Turns the host once toward a point chosen by mode: ctrl.targetPos, the current target's
 * position, or the position of SceneCenter.followTarget. The last two fall back to ctrl.targetPos
 * when their entity is null. Any other mode value throws ArgumentOutOfRangeException before the
 * host turns. The node completes in OnStart.
 */
using game.ai.entity;
using game.manager;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using UnityEngine;

namespace game.ai.firefx
{
    [Tree("fx:lookAt", ScriptUsage.ScriptableObject)]
    public sealed class FireFxAct_LookAt : FirefxAction
    {
        public FxLookMode mode;

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            Vector3 dst;
            switch (mode)
            {
                case FxLookMode.TargetPos:
                    dst = input.ctrl.targetPos;
                    break;
                case FxLookMode.Current:
                    dst = input.host.targets.Get(TargetType.Current)?.position ?? input.ctrl.targetPos;
                    break;
                case FxLookMode.Host:
                    dst = SceneCenter.followTarget?.position ?? input.ctrl.targetPos;
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }

            input.host.LookAt(dst);
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
