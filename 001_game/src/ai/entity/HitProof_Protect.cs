/*
 * Grants invulnerability against visible enemies by removing the owner from a hit's targets during
 * the search phase, before damage is worked out.
 */
using UnityEngine;

namespace game.ai.entity
{
    /// <summary>
    /// 保护状态：无敌
    /// </summary>
    public class HitProof_Protect : HitProof
    {
        public HitProof_Protect(game.ai.firefx.IFireFxControl ctrl, mono.range.SightData sightData) : base(ctrl, sightData)
        {
        }

        public override void OnHit(HitPhase phase, ref HitContext ctx)
        {
            // Only the search phase is handled, and attackers that are not enemies or are out of
            // sight are not blocked.
            if (phase == HitPhase.OnSearch)
                if ((ctx.relation & Relation.Enemy) != 0 && in_sight(ctx.attacker))
                {
                    hitCount++;
                    ctx.Remove(self);
                }
        }
    }
}
