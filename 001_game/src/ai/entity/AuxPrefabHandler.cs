/*
 * Base for a timed auxiliary on a model entity that streams in a prefab while the entity is in
 * view, without instantiating it. The state machine passes in the entity through SetEntity, and
 * Enter resets the lock count and the exit flag. Each Tick then either finishes a pending exit,
 * detaches once the due time has passed, or advances the load and calls OnUpdate. Lock and Unlock
 * keep a usage count that detaches the auxiliary when it falls to zero.
 */
using pure.assetdb;
using UnityEngine;
using XLua;

namespace game.ai.entity
{
    public abstract class AuxPrefabHandler: pure.stateMachine.IAuxInternalTick
    {
        protected IModelEntity entity { get; private set; }
        protected bool rendering { get; private set; }
        protected double duetime { get; }
        protected GameObject prefab { get; private set; }
        private System.Collections.IEnumerator _runner;
        private readonly string _file;
        private readonly bool _hasPrefab;
        private bool _loaded;
        private int _usage;
        private bool _exit;
        /// <summary>
        /// The prefab argument is an address; when AssetUtils cannot resolve it, _hasPrefab is
        /// false and Tick never starts a load.
        /// </summary>
        protected AuxPrefabHandler(string prefab, double due)
        {
            _hasPrefab = pure.assetdb.AssetUtils.AddressToPath<GameObject>(prefab, out _file);
            duetime = due;
        }
        void pure.stateMachine.IAuxiliary.SetEntity(pure.stateMachine.IEntity val)
        {
            entity = (IModelEntity)val;
        }
        void pure.stateMachine.IAuxiliary.Enter()
        {
            rendering = entity.isRendering;
            _usage = 0;
            _exit = false;
            OnEnter();
        }
        public void Lock()
        {
            ++_usage;
        }
        /// <summary>
        /// Balances Lock: after two Locks the first Unlock leaves the count at 1 and the second
        /// brings it to 0 and detaches. An Unlock after Enter with no Lock drops the count to -1
        /// and also detaches.
        /// </summary>
        public void Unlock()
        {
            --_usage;
            if (_usage <= 0 && entity != null)
                entity.Detach(this);
        }
        protected virtual void OnEnter() { }
        protected virtual void OnExit() { }
        [BlackList]
        void pure.ticker.ITicker.Tick(double now)
        {
            // Exit clears the entity and sets this flag, so a later Tick runs do_exit and returns
            // before reading the entity.
            if (_exit)
            {
                do_exit();
                return;
            }
            if (now > duetime)
            {
                entity.Detach(this);
                return;
            }
            rendering = entity.inView;
            // The load coroutine advances only on ticks where the entity is in view, so an
            // off-screen entity pauses loading rather than restarting it.
            if (rendering)
            {
                if (_hasPrefab && !_loaded && _runner == null)
                    _runner = load_process();
                if (_runner != null && !_runner.MoveNext())
                    _runner = null;
            }
            OnUpdate(now);
        }
        private System.Collections.IEnumerator load_process()
        {
            var loader = new PrefabLoader();
            var e = loader.Load(_file, AssetLife.SceneLife);
            while (e.MoveNext())
                yield return null;
            // Set even when the loader returned nothing, so a failed load is not retried and
            // prefab stays null.
            _loaded = true;
            if (loader.prefab)
                prefab = loader.prefab;
        }
        private void do_exit()
        {
            OnExit();
            entity = null;
        }
        [BlackList]
        void pure.stateMachine.IAuxiliary.Exit()
        {
            do_exit();
            _exit = true;
        }
        protected virtual void OnUpdate(double now) { }
        protected abstract void UpdatePosition(Transform go, double now);
        public bool visible { get; set; }
        public float alpha { get; set; }
        public Color color { get; set; }
        public bool useOcclusion { get; set; }
        public float scale { get; set; }
        public pure.utils.color.ColorMatrix colorTransform { get; set; }
    }
}
