/*
 * Places each sibling bullet on its own equal slice of the segment from its position to destinty,
 * using the index and cntSibling set by the emitter.
 */
using UnityEngine;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using game.ai.entity;
using game.physic;

namespace game.ai.firefx
{
    [Tree("fxb:pos_dividspace", ScriptUsage.Behavior), Export("等分空间")]
    public sealed class BulletPosition_DividSpace : BulletAction
    {
        [Export("运算模式")] public BulletCalcMode calcMode;

        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            IBullet bullet = input.bullet;
            Vector3 ps = bullet.position;
            Vector3 delta = bullet.destinty - ps;
            // With start (0,0,0), destination (9,0,0), three siblings and index 1, the slice is 3
            // units. The bullet moves to (3,0,0) and aims at (6,0,0). Both use ps, read before
            // MoveTo, so setting both bits gives matching ends.
            float dist = delta.magnitude / bullet.cntSibling;
            delta = delta.normalized * dist;
            bool movable = ((1 & (int)calcMode) != 0);
            bool destinable = ((2 & (int)calcMode) != 0);
            if (movable)
                bullet.MoveTo(ps + (delta * bullet.index));
            if (destinable)
                bullet.destinty = ps + (delta * (bullet.index + 1));
            var ctx = GetContext<DefaultContext>(input);
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            DefaultContext ctx = GetContext<DefaultContext>(input);
            return ctx.status != CompStatus.COMPLETE ? BehaviorStatus.Failure : BehaviorStatus.Success;
        }
    }
}
