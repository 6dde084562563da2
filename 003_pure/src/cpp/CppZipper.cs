/*
 * Compresses and decompresses byte arrays through native code. Each call pins the input and lets
 * the native side allocate the result into a CppBuffer. It then copies the result into a managed
 * array and releases the native memory with GameCppDll.FreeMemory.
 */
using System;
using System.Runtime.InteropServices;

using pure.lua;

namespace pure.cpp
{
    public static class CppZipper
    {
        #region c++
        [DllImport(GameCppDll.DLL, CallingConvention = CallingConvention.Cdecl)]
        extern static unsafe int cpp_zip(byte* b, int size, int level, ref CppBuffer to);

        [DllImport(GameCppDll.DLL, CallingConvention = CallingConvention.Cdecl)]
        extern static unsafe int cpp_unzip(byte* b, int size, ref CppBuffer to);
        #endregion

       public static unsafe byte[] Zip(byte[] buffer, int level)
       {
            CppBuffer to;

            int error;
            fixed (byte* ptr = buffer)
            {
                to = new CppBuffer();
                error = cpp_zip(ptr, buffer.Length, level, ref to);
                // A non-zero return is the native error code and is carried in the exception
                // message; no output is copied in that case.
                if (error != 0)
                {
                    throw new Exception(string.Format("zip fail err: {0}", error));
                }

                byte[] result = new byte[to.size];
                // The copy must come before FreeMemory, which releases the memory that to.ptr
                // points at.
                Marshal.Copy(to.ptr, result, 0, to.size);
                GameCppDll.FreeMemory(to.ptr);
                return result;
            }


       }

       public static unsafe byte[] Unzip(byte[] buffer)
       {
           CppBuffer to;
           int error;
           fixed (byte* ptr = buffer)
           {
               to = new CppBuffer();
               // Unzip follows the same steps as Zip, without a level.
               error = cpp_unzip(ptr, buffer.Length, ref to);
               if (error != 0)
               {
                   throw new Exception(string.Format("zip fail err: {0}", error));
               }

               byte[] result = new byte[to.size];
               Marshal.Copy(to.ptr, result, 0, to.size);
               GameCppDll.FreeMemory(to.ptr);
               return result;
           }
       }

    }

}
