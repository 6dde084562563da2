/*
 * Carries one incoming hit through an entity's hit-proof chain by `ref`. It holds the attacker,
 * the fire-fx input and output, the rebound proof chosen so far, and a `removed` flag that tells
 * `HitProofCollection.OnHit` to stop visiting further proofs.
 */
using game.ai.firefx;
using game.mono.range;
using pure.utils.mathTools;

namespace game.ai.entity
{
    public struct HitContext
    {
        public Relation relation;
        public FireFxInput input;
        public FireFxOutput output;
        public IModelEntity attacker;
        /// <summary>
        /// replace to other by ref
        /// </summary>
        public HitProof_Rebound rebound;
        public IModelEntity current;
        public HitSearchArea searchArea;
        public bool removed;
        /// <summary>
        /// `removed` is set only when `target` is the same entity as `current`. Any other target
        /// leaves the flag unchanged.
        /// </summary>
        public void Remove(IModelEntity target)
        {
            if (target == current)
            {
                removed = true;
            }
        }
    }
}
