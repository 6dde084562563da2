/*
 * Defines hit proofs: per-entity reactions that see an incoming hit before the skill's own hit
 * logic. Each base proof records the host and the frame it was created on, and keeps a sight used
 * to test whether an attacker is visible. `Exit` runs the subclass cleanup and then removes the
 * proof from its host's `HitProofCollection`.
 */
using game.ai.firefx;
using game.mono.data;
using game.mono.range;
using pure.stateMachine;
namespace game.ai.entity
{
    /// <summary>
    ///that is higher than skill action
    /// have higher level response logic
	///such as 反击技能 免疫技能等 
    /// </summary>
    public interface IHitProof
    {
        IModelEntity self { get; }
        void OnHit(HitPhase phase, ref HitContext ctx);
        bool temp { get; }
        void Exit();
    }
    public abstract class HitProof : IHitProof
    {
        /// <summary>
        /// The creation frame lets competing proofs be ordered. The rebound proof uses it to prefer
        /// the earliest one.
        /// </summary>
        public readonly long frame;
        public int hitCount;
        protected SightData sight { get; }
        protected HitProof(IFireFxControl ctrl, SightData sightData)
        {
            sight = sightData;
            self = ctrl.host;
            frame = self.time.frame;
        }
        /// <summary>
        /// Chains to the host constructor with a default sight.
        /// </summary>
        protected HitProof(IModelEntity host):this(host, default(SightData))
        {
        }
        protected HitProof(IModelEntity host, SightData sightData)
        {
            frame = host.time.frame;
            sight = sightData;
            self = host;
        }
        public IModelEntity self { get; }
        public virtual bool temp
        {
            get { return true; }
        }
        public virtual void OnHit(HitPhase phase, ref HitContext ctx)
        {
        }

        /// <summary>
        /// A null attacker never counts as in sight, so proofs skip hits that have no attacker.
        /// </summary>
        protected bool in_sight(IModelEntity attacker)
        {
            if (attacker!=null)
            {
                return sight.InSight(self, attacker, SightWork.CanSee);
            }
            return false;
        }
        protected virtual void on_exit()
        {
        }
        /// <summary>
        /// The cleanup hook runs before the proof leaves the collection.
        /// </summary>
        public void Exit()
        {
            on_exit();
            self.hitProofCollection.Remove(this);
        }
    }
}
