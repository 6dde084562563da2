/*
 * Makes a shield absorb one hit for its host. On enter it registers in the host's hit-proof
 * collection. In the search phase of a hit, if the search area overlaps the shield shape, it
 * breaks the shield, removes the host from the hit targets and ends the shield.
 */
using game.mono.data;
using pure.stateMachine;
using pure.utils.mathTools;
using XLua;

namespace game.ai.entity
{
    public class AuxShield_HitProof : AuxShieldBase, IHitProof
    {
        bool _exit;
        public IModelEntity self { get; private set; }
        public bool temp { get { return false; } }
        private void mark_end()
        {
            shield.mode = ActionMode.Dead;
            shield.Detach(this);
        }

        protected override void on_tick(double now)
        {
            var hst = shield.host;
            if (hst == null || hst.mode == ActionMode.Dead || hst.isDisposed)
                mark_end();
        }

        protected override void on_enter()
        {
            // The host is kept because on_exit must unregister from this same collection even
            // after shield.host has become null, which on_tick allows for.
            self = shield.host;
            shield.host.hitProofCollection.Add(this);
        }

        protected override void on_exit()
        {
            // Prevents a second removal if Exit is called more than once.
            if (!_exit)
            {
                _exit = true;
                self.hitProofCollection.Remove(this);
            }
        }
        void IHitProof.OnHit(HitPhase phase, ref HitContext ctx)
        {
            if (phase != HitPhase.OnSearch)
                return;
            if (shield.hit >= 1)
            {
                mark_end();
            }
            else
            {
                ShapeShield bullet = shield.GetShape();
                if (ctx.searchArea.Hit(bullet))
                {
                    ++shield.hit;
                    shield.SetBroken(ctx.attacker, ctx.input.fxSource);
                    ctx.Remove(self);
                    mark_end();
                }
            }
        }
    }
}
