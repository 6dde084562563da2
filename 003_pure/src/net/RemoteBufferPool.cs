/*
 * Recycles fixed 8192-byte read buffers between download threads. Obtain pops a pooled buffer or
 * allocates a new one, Release pushes a buffer back, and Clear drops the pool and returns how many
 * buffers it held. Every access takes the same lock, and the stack is created on first use.
 */
using System.Collections.Generic;
namespace pure.net
{
    public static class RemoteBufferPool
    {
        const int BLOCK_SIZE = 8192;
        private static Stack<byte[]> s_buff_pool;

        private static readonly object locker = new object();

        /// <summary>
        /// Only buffers sitting in the pool are counted. Buffers still out with callers return to a
        /// fresh pool when released.
        /// </summary>
        public static int Clear()
        {
            lock(locker){
                if(s_buff_pool != null){
                    int ncount = s_buff_pool.Count;
                    s_buff_pool.Clear();
                    s_buff_pool = null;
                    return ncount;
                }
                return 0;
            }
        }

        public static byte[] Obtain()
        {
            lock(locker){
                if(s_buff_pool == null){
                    s_buff_pool = new Stack<byte[]>();
                }
                // Pooled buffers are not zeroed, so callers must rely only on the byte counts
                // their reads return.
                return s_buff_pool.Count <= 0 ? 
                new byte[BLOCK_SIZE] : s_buff_pool.Pop();
            }
        }

        public static void Release(byte[] buffer)
        {
            lock(locker){
                if(buffer != null){
                    // Release after Clear may find the pool null, so it is created again here
                    // as in Obtain.
                    if(s_buff_pool == null){
                        s_buff_pool = new Stack<byte[]>();
                    }
                    s_buff_pool.Push(buffer);
                }
            }
        }
    }
}
