/*
 * Owns a native buffer filled through its result field and frees it once with
 * GameCppDll.FreeMemory, on Dispose or in the finalizer; the pointer is then zeroed, so later
 * calls do nothing.
 */
using System;

namespace pure.cpp
{
    /// <summary>
    /// 自动释放 c++ 资源
    /// </summary>
    public class CppBufferGuard : IDisposable
    {
        public CppBuffer result;

        ~CppBufferGuard()
        {
            dispose();
        }
        
        private void dispose()
        {
            if (result.ptr != IntPtr.Zero)
            {
                GameCppDll.FreeMemory(result.ptr);
            }

            result.ptr = IntPtr.Zero;
        }

        public void Dispose()
        {
            dispose();
            GC.SuppressFinalize(this);
        }
    }
}
