using pure.stateMachine;

namespace game.ai.entity
{
    /// <summary>
    /// Auxiliary that detaches itself from its entity once the entity's time passes its due time.
    /// </summary>
    public abstract class TimeoutAuxiliary : IAuxInternalTick
    {
        public IModelEntity entity { get; private set; }
        private double _duetime;

        protected TimeoutAuxiliary(double due)
        {
            _duetime = due;
        }

        public double duetime => _duetime;

        void IAuxiliary.SetEntity(IEntity val)
        {
            entity = (IModelEntity) val;
        }

        void IAuxiliary.Enter()
        {
            OnEnter();
        }

        void pure.ticker.ITicker.Tick(double now)
        {
            if (now > _duetime)
            {
                entity.Detach(this);
                return;
            }
            OnUpdate(now);
        }

        /// <summary>
        /// Overwrites the due time, as AuxRendererBase.ExpendTime does.
        /// </summary>
        public void ExpendTime(double due)
        {
            _duetime = due;
        }

        void IAuxiliary.Exit()
        {
            OnExit();
            entity = null;
        }

        protected virtual void OnEnter()
        {
        }

        protected virtual void OnUpdate(double now)
        {
        }

        protected virtual void OnExit()
        {
        }
    }
}
