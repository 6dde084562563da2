/*
 * Marks damage from attackers inside the owner's sight as shielded, with no check on their
 * relation. Enter adds the proof to the owner's hit-proof collection and turns the shield flag on
 * through the bridge, and on_exit turns it off.
 */
using game.ai.machine.vo;
using game.lua;
using game.mono.range;
using pure.stateMachine;
using Random = System.Random;

namespace game.ai.entity
{
    // 小怪盾: 视野内受击时，伤害计算标记为护盾
    public class HitProof_Shield : HitProof
    {
        public HitProof_Shield(game.ai.firefx.IFireFxControl ctrl, SightData sightData) : base(ctrl, sightData)
        {
        }

        public HitProof_Shield Enter()
        {
            this.self.hitProofCollection.Add(this);
            BridgeSkillUtils.SetShieldOn(self.id, true);
            return this;
        }

        public override void OnHit(HitPhase phase, ref HitContext ctx)
        {
            if (phase == HitPhase.OnDamage)
            {
                if (in_sight(ctx.attacker))
                {
                    // The calc is read into a local, changed and assigned back, so the new shield
                    // value is stored in ctx.output.
                    DamageCalc damageCalc = ctx.output.damageCalc;
                    damageCalc.shield = 1;
                    ctx.output.damageCalc = damageCalc;
                    // Counts each shielded hit.
                    hitCount++;
                }
            }
        }

        protected override void on_exit()
        {
            BridgeSkillUtils.SetShieldOn(self.id, false);
        }
    }
}
