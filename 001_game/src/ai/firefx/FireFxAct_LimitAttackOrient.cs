/*
 * Constrains the attack aim direction. When supportAngle is nonzero, the direction from host to
 * targetPos on the 2D plane is turned into an angle and limited by LimitAngle with supportAngle
 * and angleOffset. The result is written back as ctrl.targetPos: the host position plus Vector2.up
 * rotated by that angle, so the original distance to targetPos is dropped. A supportAngle of 0
 * leaves targetPos untouched.
 */
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.mathTools;
using UnityEngine;

namespace game.ai.firefx
{
    [Tree("fx:limit_attack_orient", ScriptUsage.PluginExecute)]
    public sealed class FireFxAct_LimitAttackOrient : FirefxAction
    {
        public int supportAngle;
        public float angleOffset;

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            ctx.status = CompStatus.COMPLETE;
            if (supportAngle != 0)
            {
                var angle = VectorMath.CalcOrientV2((input.ctrl.targetPos - input.host.position).ToVec2());
                angle = VectorMath.LimitAngle(angle, supportAngle, angleOffset);
                var orient = VectorMath.Rotate(Vector2.up, angle);
                input.ctrl.targetPos = orient.ToVec3() + input.host.position;
            }
        }
        
        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
