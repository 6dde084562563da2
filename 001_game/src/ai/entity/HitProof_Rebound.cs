/*
 * Counters a hit. When a hit reaches the host and the attacker is in sight, the proof claims the
 * hit and fires a stun hit back at the attacker. The counter uses a fresh `HitRunner` and a cloned
 * fire-fx output, then notifies the buff system with `BuffPhase.OnRebound`.
 */
using game.ai.firefx;
using game.ai.machine.vo;
using game.lua;

namespace game.ai.entity
{
    /// <summary>
    /// 记录反击
    /// </summary>
    public class HitProof_Rebound: HitProof
    {
        private readonly FireFxAct_HitRebound _node;
        private readonly FireFxInput _input;
        private readonly FireFxOutput _output;
        private readonly IAttackSource _source;
        /// <summary>
        /// The host comes from the input's fire-fx controller. The sight comes from the rebound
        /// node.
        /// </summary>
        public HitProof_Rebound(FireFxInput i,FireFxOutput o, FireFxAct_HitRebound n):base(i.ctrl, n.sight)
        {
            _source = i.fxSource;
            _input = i;
            _output = o;
            _node = n;
        }
        public override void OnHit(HitPhase phase, ref HitContext ctx)
        {
            if (phase == HitPhase.OnBeforeHit)
            {
                if (in_sight(ctx.attacker))
                {
                    ctx.Remove(self);
                    // When several rebound proofs see the same hit, only the oldest counters it. A
                    // proof counters only if none has claimed the context yet, or if its creation
                    // frame is earlier than the claimant's frame.
                    if (ctx.rebound==null || frame < ctx.rebound.frame)
                    {
                        ctx.rebound = this;
                        call(ctx);
                    }
                }
            }
        }

        /// <summary>
        /// The roles are reversed: the host becomes the attacker and the original attacker becomes
        /// the target. Both stun values come from the node. Fight ending is not forced.
        /// </summary>
        private void call(HitContext ctx)
        {
            hitCount++;
            IModelEntity attacker = ctx.attacker;
            if (attacker != null)
            {
                    // The output is cloned so the rebound's `hitInfo` does not replace the one
                    // held by the proof's stored output.
                    FireFxOutput output = _output.Clone();
                    output.hitInfo = new HitInfo().SetStun(_node.stun, _node.stun).SetAttacker(self).SetSelf(attacker)
                        .SetSource(HitSource.Rebound);
                    new HitRunner(_node).SetTarget(self, attacker).SetStun(_node.stun, _node.stun).SetForceFight(false)
                        .SetInput(_input, output).OnHit();
                    BridgeSkillUtils.CallBuff(self.id, attacker.id, BuffPhase.OnRebound, _source);
            }
        }
    }
}
