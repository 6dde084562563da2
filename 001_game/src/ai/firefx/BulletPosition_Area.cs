/*
 * Behavior node that shifts a bullet's position, destination or both. The shift is a random offset
 * inside a box, plus a fixed offset, turned to the bullet's heading. The node decides in OnStart
 * and always succeeds.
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
    [Tree("fxb:pos_area", ScriptUsage.Graph | ScriptUsage.Behavior), Export("范围偏移")]
    public sealed class BulletPosition_Area : BulletAction
    {
        [Export("设定模式")] public BulletCalcMode calcMode;
        [Export("范围最小值"), Row, Column(0)] public Vector3 minArea;
        [Export("范围最大值"), Row, Column(1)] public Vector3 maxArea;
        [Export("偏移"), Row(2)] public Vector3 offset;
        [Export("偏移基于主角朝向")] public bool bindScreen;

        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            IBullet bullet = input.bullet;
            Vector3 ps = bullet.position;
            float ori = VectorMath.CalcOrientation(bullet.destinty - ps);
            IModelEntity en = input.host;
            // Heading is taken toward destinty. When the bullet already sits there, the NaN
            // heading becomes 0.
            if (float.IsNaN(ori))
                ori = 0f;
            Vector3 dlt;
            // Each axis draws its own host random value. Min -1 and max 1 with a draw of 0.75 give
            // 0.5.
            dlt.x = Mathf.Lerp(minArea.x, maxArea.x, en.nextRandom);
            dlt.y = Mathf.Lerp(minArea.y, maxArea.y, en.nextRandom);
            dlt.z = Mathf.Lerp(minArea.z, maxArea.z, en.nextRandom);
            dlt += offset;
            // 按朝向绕y轴旋转
            Rotate(ref dlt, ori);
            // Bit 1 of calcMode moves the bullet from its original spot, and bit 2 shifts the
            // destination. Both can apply.
            if (((1 & (int)calcMode)) != 0)
                bullet.MoveTo(dlt + ps);
            if ((2 & (int)calcMode) != 0)
                bullet.destinty += dlt;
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
