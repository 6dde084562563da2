/*
 * Behavior node that puts a bullet's position, destination or both at the host's position plus an
 * offset in the host's frame, and then succeeds.
 */
using pure.stateMachine;
using UnityEngine;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils;
using pure.utils.mathTools;
using game.ai.entity;
using game.physic;

namespace game.ai.firefx
{
    [Tree("fbx:pos_host", ScriptUsage.Graph | ScriptUsage.Behavior), Export("替换发射者坐标")]
    public sealed class BulletPosition_HostPosition : BulletAction
    {
        [Export("设定模式")] public BulletCalcMode calcMode;
        [Export("偏移"), Row(0)] public Vector3 offset;

        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            IBullet bullet = input.bullet;
            IModelEntity en = input.host;
            // The offset is rotated by the host's orientation, so it follows the way the host
            // faces.
            Vector3 delta = en.position + VectorMath.Rotate(offset, en.orientation);
            // Bit 1 of calcMode moves the bullet, and bit 2 sets its destination. With both bits
            // set, the bullet starts and ends at the same point.
            if (((1 & (int)calcMode)) != 0)
                bullet.MoveTo(delta);
            if ((2 & (int)calcMode) != 0)
                bullet.destinty = delta;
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
