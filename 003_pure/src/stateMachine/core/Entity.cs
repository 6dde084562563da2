/*
 * Base entity that assigns its identity on construction and shares one dispose routine between
 * explicit Dispose and the finalizer. Release runs its body only while isDisposed is false. On
 * explicit disposal it first detaches the entity from its ticker, then runs the overridable
 * DoDispose chain. It marks the entity disposed even if that chain throws.
 */
using pure.ticker;
using pure.utils.events;
using pure.utils.mathTools;
using System;
using System.Threading;

namespace pure.stateMachine.core
{
    public abstract class Entity : IEntity
    {
        public long id { get; set; }

        public string name { get; set; }

        public bool isDisposed { get; private set; }

        private bool _willdispose;

        public virtual bool willDispose => _willdispose;

        public SimpleEvent disposeEvent { get; private set; }

        public IEntityTicker ticker { get; set; }

        public int runtimeId { get; set; }

        /// <summary>
        /// Shared by every entity and incremented atomically, so each instance gets its own
        /// runtimeId, starting at 1.
        /// </summary>
        private static int count = 0;

        /// <summary>
        /// Fixed from runtimeId at construction, so the hash stays the same even if runtimeId is
        /// later changed through its setter.
        /// </summary>
        private readonly int _hashCode;

        public virtual void MarkWillDispose() => _willdispose = true;

        protected Entity()
        {
            id = GUID.GenerateInt64();
            disposeEvent = new SimpleEvent();
            runtimeId = Interlocked.Increment(ref count);
            _hashCode = runtimeId;
        }

        public abstract void Initialize();

        public abstract void Tick(double now);

        /// <summary>
        /// The finalizer passes false, so the ticker is left alone and subclasses skip their
        /// managed cleanup.
        /// </summary>
        ~Entity()
        {
            Release(false);
        }

        public void Dispose()
        {
            Release(true);
            GC.SuppressFinalize(this);
        }

        private void Release(bool disposing)
        {
            if (isDisposed) return;
            try
            {
                if (disposing && ticker != null)
                {
                    ticker.Remove(this);
                    ticker = null;
                }

                DoDispose(disposing);
            }
            finally
            {
                isDisposed = true;
            }
        }

        protected virtual void DoDispose(bool disposing)
        {
            // The dispose event fires only on explicit disposal. It is then dropped so it cannot
            // fire again.
            if (disposing) disposeEvent?.Invoke();
            disposeEvent = null;
        }

        public override int GetHashCode()
        {
            return _hashCode;
        }
    }
}
