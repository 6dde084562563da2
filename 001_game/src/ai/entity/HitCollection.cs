/*
 * Holds the single hit reaction an entity is currently playing, and drives it each tick. `Add`
 * turns a `HitInfo` into a handler through `GetHandler`. The running handler may block the new
 * hit; if it does not, the running handler is stopped and the new one is chained to it as its
 * previous handler. `Tick` advances the handler and drops it once it reports done. The read-only
 * flags report `false` whenever no handler is held.
 */
using game.ai.entity.handler;
using game.ai.firefx;
using game.mono.data;
using pure.stateMachine;
using pure.ticker;

namespace game.ai.entity
{
    public class HitCollection : IAuxInternalTick
    {
        public long hitFrame;
        private IModelEntity _entity;
        private IHitHandler _handler;
        public long breakFrame { get; set; }
        public bool deadly
        {
            get { return _handler != null && _handler.deadly; }
        }
        public bool breakable
        {
            get { return _handler != null && _handler.breakable; }
        }
        public bool running
        {
            get { return _handler != null && !_handler.done; }
        }
        public bool onAir
        {
            get { return _handler != null && _handler.onAir; }
        }
        /// <summary>
        /// Returns false when the hit is rejected. Entities in `InActivate` or `Back` mode always
        /// reject. A `Dead` entity rejects only when `ignoreDeadMode` is true. The current handler
        /// can also veto the hit through `Block`. A true result means the new handler has started.
        /// </summary>
        public bool Add(HitInfo value, bool ignoreDeadMode = true)
        {
            ActionMode mode = _entity.mode;
            if (mode == ActionMode.InActivate || mode == ActionMode.Back)
            {
                return false;
            }

            if ((mode == ActionMode.Dead) & ignoreDeadMode)
            {
                return false;
            }
            if ((_handler != null) && _handler.Block(value))
            {
                return false;
            }

            if (_handler != null)
            {
                _handler.Stop();
            }
            // The stopped handler is still passed on through `SetPrev`, so the new reaction can
            // read the one it replaced.
            IHitHandler prev = _handler;
            _handler = value.GetHandler().SetSelf(_entity).SetPrev(prev).Start();
            return true;
        }
        void IAuxiliary.SetEntity(IEntity entity)
        {
            // The cast assumes the owner is an `IModelEntity`. `Add` reads `_entity.mode` without
            // a null check, so this must run before the first hit arrives.
            _entity = (IModelEntity)entity;
        }
        void ITicker.Tick(double now)
        {
            if (_handler != null)
            {
                _handler.Tick(now);
                if (_handler.done)
                {
                    _handler.Stop();
                    _handler = null;
                }
            }
        }
        public void Clear()
        {
            if (_handler != null)
            {
                _handler.Stop();
                _handler = null;
            }
        }
        void IAuxiliary.Enter()
        {
        }
        void IAuxiliary.Exit()
        {
        }
    }
}
