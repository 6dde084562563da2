/*
 * Static pool for each runtime type. The callback given to the object pool stamps an increasing
 * instanceID. Each Get marks the object as pooled and increments its useInstanceID. Release
 * returns the object only while it is still marked, so a second Release of the same object is
 * ignored.
 */
using pure.utils.memory;

namespace pure.stateMachine.machine
{
    public static class RpxPool<T> where T : RpxCore, new()
    {
        static Counter counter = new Counter();

        private class Counter
        {
            private long _instanceId;

            internal long Increase()
            {
                System.Threading.Interlocked.Increment(ref _instanceId);
                return _instanceId;
            }
        }

        private static ObjectPool<T> pool = new ObjectPool<T>(o => { o.instanceID = counter.Increase(); });

        public static T Get()
        {
            var val = pool.Get();
            val.fromPool = true;
            val.useInstanceID = val.useInstanceID + 1;
            return val;
        }

        public static void Release(T val)
        {
            if (val.fromPool)
            {
                val.fromPool = false;
                pool.Release(val);
            }
        }

        public static string Stringfy()
            => $"Rpx<{typeof(T).Name}> All:{pool.countAll}, Free:{pool.countInactive}";
    }
}
