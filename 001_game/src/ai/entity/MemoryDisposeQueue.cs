using System;
using System.Collections.Generic;
using pure.utils.memory;

namespace game.ai.entity
{
    /// <summary>
    /// Hands out a pooled list inside a using: the handle returned and the one given out are the
    /// same, and disposing it gives the list back to the pool.
    /// </summary>
    public static class MemoryDisposeQueue<T>
    {
        public sealed class Handle : IDisposable
        {
            public List<T> list { get; private set; } = ListPool<T>.Get();

            public void Dispose()
            {
                if (list == null) return;
                ListPool<T>.Release(list);
                list = null;
            }
        }

        public static Handle ObtainDisposeHandle(out Handle handle)
        {
            handle = new Handle();
            return handle;
        }
    }
}
