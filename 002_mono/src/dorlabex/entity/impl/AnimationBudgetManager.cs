using System.Collections.Generic;
using game.ai.entity;
using UnityEngine;

namespace dorlabex.entity.impl
{
    /// <summary>
    /// Stops the animator of entities in the Hidden tier and runs it again when they leave it, are
    /// removed, or on Reset. Only animators this class stopped are started again.
    /// </summary>
    internal static class AnimationBudgetManager
    {
        private static readonly Dictionary<IModelEntity, Animator> s_stopped = new Dictionary<IModelEntity, Animator>();

        /// <summary>
        /// Entities whose animator is stopped by the budget.
        /// </summary>
        public static int ActiveStateCount => s_stopped.Count;

        /// <summary>
        /// Returns 1 when the entity's animator runs after the call, 0 when it has none or it is
        /// stopped.
        /// </summary>
        public static int Apply(IModelEntity entity, EntityVisualTier tier)
        {
            if (entity == null)
            {
                return 0;
            }

            var animator = entity.physic != null ? entity.physic.animator : null;
            if (tier == EntityVisualTier.Hidden)
            {
                if (animator && animator.enabled && !s_stopped.ContainsKey(entity))
                {
                    animator.enabled = false;
                    s_stopped.Add(entity, animator);
                }
            }
            else
            {
                Remove(entity);
            }

            return animator && animator.enabled ? 1 : 0;
        }

        public static void Remove(IModelEntity entity)
        {
            if (entity == null || !s_stopped.TryGetValue(entity, out var animator))
            {
                return;
            }

            s_stopped.Remove(entity);
            // The model may have been replaced or destroyed meanwhile.
            if (animator)
            {
                animator.enabled = true;
            }
        }

        public static void Reset()
        {
            foreach (var animator in s_stopped.Values)
            {
                if (animator)
                {
                    animator.enabled = true;
                }
            }

            s_stopped.Clear();
        }
    }
}
