/*
 * Wraps gamecppDll entry points that read packaged assets, plain files and in-memory buffers,
 * either whole or as one page, under a read mode, plus DecruptBuffer and a file copy between two
 * directories. There are two styles of call. The out byte[] overloads copy the native result into
 * a managed array and free the native block themselves. The ref CppBuffer overloads leave the
 * native block to the caller, for example inside a CppBufferGuard. Asset reads strip one trailing
 * slash from the directory before the native call.
 */
using System;
using System.Runtime.InteropServices;

namespace pure.cpp
{
    public static class CppFileTools
    {
        #region dllImport
        /// <summary>
        /// Callers here treat a return of 0 as success and any other value as an error code.
        /// </summary>
        [DllImport("gamecppDll", EntryPoint="cpp_read_asset", CallingConvention=CallingConvention.Cdecl)]
        private static extern int cpp_read_asset(string dir, string file, int mode, ref CppBuffer to);
        [DllImport("gamecppDll", EntryPoint="cpp_read_asset_block", CallingConvention=CallingConvention.Cdecl)]
        private static extern int cpp_read_asset_block(string dir, string file, PageInfo info, ref CppBuffer to);
        
        [DllImport("gamecppDll", EntryPoint="cpp_read_uncompress_asset", CallingConvention=CallingConvention.Cdecl)]
        private static extern int cpp_read_uncompress_asset(string dir, string file, ref CppBuffer to);
        
        [DllImport("gamecppDll", EntryPoint="cpp_read_file", CallingConvention=CallingConvention.Cdecl)]
        private static extern int cpp_read_file(string file, int mode, ref CppBuffer to);
        [DllImport("gamecppDll", EntryPoint="cpp_read_file_block", CallingConvention=CallingConvention.Cdecl)]
        private static extern int cpp_read_file_block(string file, PageInfo info, ref CppBuffer to);
        
        [DllImport("gamecppDll", EntryPoint="cpp_read_mem", CallingConvention=CallingConvention.Cdecl)]
        private static extern int cpp_read_mem(CppBuffer src, int mode, ref CppBuffer to);
        
        [DllImport("gamecppDll", EntryPoint="cpp_read_mem_page", CallingConvention=CallingConvention.Cdecl)]
        private static extern int cpp_read_mem_page(CppBuffer src, PageInfo info, ref CppBuffer to);
        
        [DllImport("gamecppDll", EntryPoint="cpp_decrupt_buffer", CallingConvention=CallingConvention.Cdecl)]
        private static extern unsafe int cpp_decrupt_buffer(byte* buf, byte seed, int size);
        
        [DllImport("gamecppDll", EntryPoint="cpp_copy_stream_persistent", CallingConvention=CallingConvention.Cdecl)]
        private static extern int cpp_copy_stream_persistent(string src, string dst, string file);
        #endregion

        public static bool ReadAsset(string dir, string file, out byte[] bytes)
        {
            // CppFileReadMode.None reaches native code as its integer value, like every mode here.
            return ReadAsset(dir, file, CppFileReadMode.None, out bytes);
        }

        public static bool ReadAsset(string dir, string file, CppFileReadMode mode, out byte[] bytes)
        {
            // Only one slash is stripped: "a/b/" becomes "a/b", but "a/b//" stays "a/b/". A null
            // dir throws NullReferenceException at this check.
            if (dir.EndsWith("/"))
            {
                dir = dir.Substring(0, dir.Length - 1);
            }

            var to = default(CppBuffer);
            var err = cpp_read_asset(dir, file, (int)mode, ref to);
            if (err != 0)
            {
                pure.utils.debug.GlobalLogger.Error($"read asset {dir}{file}, mode:{mode}], err: {err}");
                bytes = null;
                return false;
            }

            // Copies to.size bytes out of native memory, then frees the native block, so the
            // caller holds only the managed copy and to.ptr must not be used again.
            bytes = new byte[to.size];
            Marshal.Copy(to.ptr, bytes, 0, to.size);
            GameCppDll.FreeMemory(to.ptr);
            return true;
        }
        
        /// <summary>
        /// Returns the raw error code without logging; on success the caller owns to.ptr and must
        /// free it.
        /// </summary>
        public static int ReadAsset(string dir, string file, CppFileReadMode mode, ref CppBuffer to)
        {
            if (dir.EndsWith("/"))
            {
                dir = dir.Substring(0, dir.Length - 1);
            }

            return cpp_read_asset(dir, file, (int)mode, ref to);
        }

        /// <summary>
        /// Throws on any nonzero code instead of returning it; the filled buffer is still the
        /// caller's to free.
        /// </summary>
        public static void ReadAssetBlock(string dir, string file, PageInfo info, ref CppBuffer to)
        {
            if (dir.EndsWith("/"))
            {
                dir = dir.Substring(0, dir.Length - 1);
            }

            var er = cpp_read_asset_block(dir, file, info, ref to);
            if (er != 0)
            {
                throw new Exception($"ReadAssetBlock {file} fail, errno: {er}");
            }
        }
        
        /// <summary>
        /// Takes the same copy-and-free path as ReadAsset, but passes no mode and logs nothing on
        /// failure.
        /// </summary>
        public static bool ReadUnCompressAsset(string dir, string file, out byte[] bytes)
        {
            if (dir.EndsWith("/"))
            {
                dir = dir.Substring(0, dir.Length - 1);
            }

            var to = default(CppBuffer);
            if (cpp_read_uncompress_asset(dir, file, ref to) != 0)
            {
                bytes = null;
                return false;
            }

            bytes = new byte[to.size];
            Marshal.Copy(to.ptr, bytes, 0, to.size);
            
            GameCppDll.FreeMemory(to.ptr);
            return true;
        }
        
        public static int ReadUnCompressAsset(string dir, string file, ref CppBuffer to)
        {
            if (dir.EndsWith("/"))
            {
                dir = dir.Substring(0, dir.Length - 1);
            }

            return cpp_read_uncompress_asset(dir, file, ref to);
        }

        public static bool ReadFile(string file, CppFileReadMode mode, out byte[] bytes)
        {
            return read_file(file, mode, out bytes);
        }
        
        /// <summary>
        /// On failure this logs through GlobalLogger and sets bytes to null.
        /// </summary>
        private static bool read_file(string file, CppFileReadMode mode, out byte[] bytes)
        {
            var to = default(CppBuffer);
            int err = cpp_read_file(file, (int)mode, ref to);
            if (err != 0)
            {
                pure.utils.debug.GlobalLogger.Error($"read file {file} fail, errno:{err}");
                bytes = null;
                return false;
            }

            bytes = new byte[to.size];
            Marshal.Copy(to.ptr, bytes, 0, to.size);
            
            GameCppDll.FreeMemory(to.ptr);
            return true;
        }
        
        /// <summary>
        /// Returns the native code unchanged; on success the caller must free to.ptr.
        /// </summary>
        public static int ReadFile(string file, CppFileReadMode mode, ref CppBuffer to)
        {
            return cpp_read_file(file, (int)mode, ref to);
        }

        public static int ReadFileBlock(string file, PageInfo info, ref CppBuffer to)
        {
            return cpp_read_file_block(file, info, ref to);
        }
        
        public static bool CopyStreamToPersistent(string src, string dst, string file)
        {
            var er = cpp_copy_stream_persistent(src, dst, file);
            if (er != 0)
            {
                // Logs through UnityEngine.Debug rather than GlobalLogger.
                UnityEngine.Debug.LogError($"CopyStreamToPersistent : {src} => {dst} file:{file} Fail, errno:{er}");
                return false;
            }
            return true;
        }
        
        #region   file buffer decrupting
        public static unsafe void DecruptBuffer(byte* buf, byte seed, int size)
        {
            // The native return value is dropped, so a failure here is never reported.
            cpp_decrupt_buffer(buf, seed, size);
        }
        
        public static unsafe void DecruptBuffer(byte[] buf, byte seed, int size)
        {
            // Pins the array so the garbage collector can't move it during the native call; size
            // is passed as given and is not checked against buf.Length.
            fixed (byte* bufPtr = buf)
            {
                cpp_decrupt_buffer(bufPtr, seed, size);
            }
        }
        #endregion

        #region   memory
        public static unsafe int ReadMemory(byte[] buffer, int mode, ref CppBuffer to)
        {
            fixed (byte* ptr = buffer)
            {
                // The pinned pointer is valid only inside this fixed block, so the native call
                // must finish before it ends; the result lands in to, which the caller frees.
                var src = new CppBuffer {ptr = (IntPtr)ptr, size = buffer.Length};
                return cpp_read_mem(src, mode, ref to);
            }
        }

        public static int ReadMemory(in CppBuffer src, int mode, ref CppBuffer to)
        {
            return cpp_read_mem(src, mode, ref to);
        }

        public static unsafe int ReadMemoryPage(byte[] buffer, in PageInfo page, ref CppBuffer to)
        {
            fixed (byte* ptr = buffer)
            {
                var src = new CppBuffer {ptr = (IntPtr)ptr, size = buffer.Length};
                return cpp_read_mem_page(src, page, ref to);
            }
        }

        public static int ReadMemoryPage(in CppBuffer src, in PageInfo info, ref CppBuffer to)
        {
            return cpp_read_mem_page(src, info, ref to);
        }
        #endregion

        /// <summary>
        /// Describes one page of a source: its offset and packed size, the mode flags, and a mask.
        /// TreePackageV1 sets mode to Decompress, adds Exor when its mask is nonzero, and passes
        /// that mask along.
        /// </summary>
        public struct PageInfo
        {
            public int offset;
            public int size;
            public CppFileReadMode mode;
            public int mask;

            public override string ToString()
            {
                // Mode and mask are left out, so error messages show only the position and length.
                return $"fpage o:{offset}, s:{size}";
            }
        }
    }
}
