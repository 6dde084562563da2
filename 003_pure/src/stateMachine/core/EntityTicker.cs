/*
 * Update list that ticks each non-null registered entity with the same time value. It stops the
 * pass early when paused, disposed or being cleared.
 */
using System.Collections.Generic;
using pure.behavior;
using pure.utils.memory;
using pure.ticker;

namespace pure.stateMachine.core
{
    public class EntityTicker : UpdateList<IComplexEntity, double>
    {
        public bool pause { get; set; }

        protected override void OnExecute(IList<IComplexEntity> queue, double now)
        {
            for (int i = 0, c = queue.Count; i < c; i++)
            {
                if (pause || disposed || clearing) break;
                if (queue[i] == null) continue;
                queue[i].Tick(now);
            }
        }
    }
}
