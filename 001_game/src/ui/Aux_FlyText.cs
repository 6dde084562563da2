using System.Collections.Generic;
using pure.stateMachine;

namespace game.ui
{
    /// <summary>
    /// Holds the fly texts of one entity and starts them one at a time, FlyTextManager.interval
    /// seconds apart, so texts of quick hits do not cover each other.
    /// </summary>
    public class Aux_FlyText : IAuxInternalTick
    {
        private readonly Queue<FlyTextUnit> _queue = new Queue<FlyTextUnit>();
        private double _next = double.MinValue;

        public void Fly(FlyTextUnit unit)
        {
            _queue.Enqueue(unit);
        }

        public void SetEntity(IEntity entity)
        {
        }

        public void Enter()
        {
        }

        /// <summary>
        /// Texts not yet started are dropped with the entity.
        /// </summary>
        public void Exit()
        {
            _queue.Clear();
        }

        public void Tick(double now)
        {
            if (_queue.Count == 0 || now < _next) return;
            _queue.Dequeue().Start();
            _next = now + FlyTextManager.interval;
        }
    }
}
