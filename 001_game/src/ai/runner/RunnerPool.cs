/*
 * Keeps one static object pool per runner type T and hands instances out and takes them back
 * through Get and Release.
 */
using pure.ticker;
using pure.utils.memory;

namespace game.ai.runner
{
    public static class RunnerPool<T> where T : IRunner,new()
    {
        private static readonly ObjectPool<T> pool = new ObjectPool<T>();
        public static T Get()
        {
            return pool.Get();
        }

        public static void Release(T val)
        {
            pool.Release(val);
        }
    }
}
