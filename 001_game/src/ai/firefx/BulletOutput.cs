/*
 * Output for bullet runs. On a bullet result, it passes the bullet's per-target hit counts,
 * converted with MapToLua, and their total into hitInput.
 */
using game.ai.entity;
using pure.stateMachine;

namespace game.ai.firefx
{
    public class BulletOutput : FireFxOutput
    {
        public override FireFxOutput Clone()
        {
            var bo = new BulletOutput();
            CopyTo(bo);
            return bo;
        }

        protected override void BulletResult(BulletInput input, IModelEntity target)
        {
            hitInput.Set("bulletTargetHit", MapToLua(input.bullet.targetHit));
            hitInput.Set("bulletTotalTargets", TotalHitCount(input.bullet.targetHit));
        }
    }
}
