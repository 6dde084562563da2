/*
 * Runs a fire-fx action tree as a response to a hit. When a hit arrives in `OnBeforeHit` and the
 * attacker is in sight, it counts the hit and attaches an `OnHitRunner` to the host with the hit
 * context. It does not mark the hit removed, so later proofs still run.
 */
using game.mono.range;
using game.ai.firefx;
using game.ai.machine.vo;

namespace game.ai.entity
{
    /// <summary>
    /// 退让技能（达到条件才能释放）
    /// </summary>
    public class HitProof_Tree: HitProof
    {
        private readonly FirefxAction _node;
        private readonly FireFxInput _input;
        private readonly FireFxOutput _output;
        public HitProof_Tree(IFireFxControl ctrl, SightData sight,FirefxAction fx, FireFxInput input, FireFxOutput output) : base(ctrl, sight)
        {
            _node = fx;
            _input = input;
            _output = output;
        }
        public override void OnHit(HitPhase phase, ref HitContext ctx)
        {
            if (phase == HitPhase.OnBeforeHit)
            {
                if (in_sight(ctx.attacker))
                {
                    hitCount++;
                    OnHitRunner runner = new OnHitRunner(_node).SetInput(_input, _output).SetAttacher(self, ctx);
                    self.Attach(runner);
                }
            }
        }
    }
}
