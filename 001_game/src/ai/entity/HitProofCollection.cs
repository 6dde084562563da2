/*
 * Keeps the ordered list of hit proofs that belong to one entity, and feeds each hit through them.
 * `Set` must assign the owning entity before `Add`, because `Add` throws for proofs whose `self`
 * is a different entity. `OnHit` first drops null entries and then visits the proofs in insertion
 * order until one marks the context removed. `ClearTemp` exits every proof that reports `temp`.
 */
using System;
using System.Collections.Generic;
using game.ai.firefx;
using game.mono.range;
using pure.database;
using pure.utils.memory;

namespace game.ai.entity
{
    /// <summary>
    /// that is higher than skill action
    /// have higher level response logic
    /// </summary>
    public class HitProofCollection: IDisposable
    {
        private readonly List<IHitProof> _list = new List<IHitProof>();
        public IModelEntity entity { get; private set; }
        public HitProofCollection Add(IHitProof hit)
        {
            // A null proof is ignored silently, so callers may pass an optional proof.
            if (hit == null)
            {
                return this;
            }

            if (hit.self != entity)
            {
                throw new Exception("wrong hit proof vo");
            }

            _list.Add(hit);
            return this;
        }

        public void Remove(IHitProof hit)
        {
            // Proofs owned by another entity, and null proofs, are ignored and not removed.
            if (hit != null && hit.self==entity)
            {
                _list.Remove(hit);
            }
        }

        public void OnHit(HitPhase phase, ref HitContext ctx)
        {
            ArrayUtils.RemoveOn(_list, default(remove_struct));
            // The context is passed by `ref`, so later proofs see the changes made by earlier
            // ones. Once a proof sets `removed`, no later proof runs for this hit.
            for (int i = 0; i < _list.Count; i++)
            {
                IHitProof proof = _list[i];
                proof.OnHit(phase, ref ctx);
                if (ctx.removed)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// remove the shortest effect rebound effect, like rebound now
        /// </summary>
        public void ClearTemp()
        {
            if (_list.Count == 0)
            {
                return;
            }

            ArrayUtils.RemoveOn(_list, default(remove_struct));
            // The loop runs over a pooled copy because `Exit` calls back into `Remove` and shrinks
            // `_list`. Iterating `_list` directly would skip entries.
            using (RecycleListVO<IHitProof> vos = new RecycleListVO<IHitProof>())
            {
                vos.list.AddRange(_list);
                List<IHitProof> list = vos.list;
                for (int i = 0, iMax = list.Count; i < iMax; i++)
                {
                    IHitProof proof = list[i];
                    if (proof.temp )
                    {
                        proof.Exit();
                    }
                }
            }
        }
        public HitProofCollection Set(IModelEntity value)
        {
            entity = value;
            return this;
        }
        private void do_dispose()
        {
        }
        ~HitProofCollection()
        {
            do_dispose();
        }
        public void Dispose()
        {
            do_dispose();
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// This predicate marks null entries for `ArrayUtils.RemoveOn`.
        /// </summary>
        private struct remove_struct : ArrayUtils.ICheck<IHitProof>
        {
            public bool Check(IHitProof v)
            {
                return v == null;
            }
        }
    }
}
