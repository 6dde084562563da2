/*
 * Wraps a native word filter exposed to Lua: a single static instance owns the native handle, and
 * the static Find, Censor, Exclude and SetMode calls all act on it. Load builds the instance from
 * a plain file outside game mode, from a language asset inside it, or from a memory buffer;
 * reloading with the same file and flag is a no-op. A missing file or asset installs an instance
 * with a zero handle, so queries fall back to defaults, while a native load that returns null
 * throws. Disposal frees the handle once and clears the static slot.
 */
using System;
using System.IO;
using UnityEngine;
using System.Runtime.InteropServices;
using System.Text;

using pure.assetdb;
using pure.lua;

namespace pure.cpp
{

    [LuaNameSpace()]
    [XLua.LuaCallCSharp]
    public class CppSensitive : IDisposable
    {
     #region cpp    
        [DllImport(GameCppDll.DLL, CallingConvention = CallingConvention.Cdecl)]
        extern static System.IntPtr sensitive_read_file(string file, bool uncompress);

        [DllImport(GameCppDll.DLL, CallingConvention = CallingConvention.Cdecl)]
        extern static System.IntPtr sensitive_read_asset(string dir, string file, bool uncompress);

        [DllImport(GameCppDll.DLL, CallingConvention = CallingConvention.Cdecl)]
        extern static System.IntPtr sensitive_read_mem(CppBuffer buf, bool uncompress);
      
        [DllImport(GameCppDll.DLL, CallingConvention = CallingConvention.Cdecl)]
        extern static void sensitive_exclude(IntPtr ptr, ref byte content, int size);

        [DllImport(GameCppDll.DLL, CallingConvention = CallingConvention.Cdecl)]
        extern static bool sensitive_find(IntPtr ptr, ref byte content, int size);

        [DllImport(GameCppDll.DLL, CallingConvention = CallingConvention.Cdecl)]
        extern static void sensitive_censor(IntPtr ptr, ref byte content, ref int size);

        [DllImport(GameCppDll.DLL, CallingConvention = CallingConvention.Cdecl)]
        extern static void sensitive_setmode(IntPtr ptr, int mode);
 
        [DllImport(GameCppDll.DLL, CallingConvention = CallingConvention.Cdecl)]
        extern static void sensitive_dispose(IntPtr ptr);
     #endregion

        /// <summary>
        /// The one live filter, replaced by every Load that does not return early and cleared by
        /// Reset or by disposal.
        /// </summary>
        static CppSensitive s_instance = null;

        public const int MAX = 1;
        public const int MIN = 2;

        bool _disposed = false;
        /// <summary>
        /// Native filter handle; zero means no filter is loaded, which every query checks before
        /// calling native code.
        /// </summary>
        IntPtr _ptr = IntPtr.Zero;
        string _file;
        /// <summary>
        /// _file and _uncompress identify what was loaded, so Load can skip an identical request.
        /// </summary>
        bool _uncompress;

     #region lua 
        [LuaNameSpace()]
        public static bool Find(string str)
        {
            // No instance means Load was never called or Reset ran; this case is logged, unlike
            // the zero-handle case below.
            if (s_instance == null)
            {
                 pure.utils.debug.GlobalLogger.Error("CppSensitive instance is null");
                 return false;
            }

            if (s_instance._ptr == IntPtr.Zero)
            {
                 return false;
            }

             // Native code works on UTF-8 bytes, passed as a reference to the first byte plus the
             // byte count. An empty array has no first byte, hence the early return, and a null
             // string throws from GetBytes.
             byte[] buffer = System.Text.Encoding.UTF8.GetBytes(str);
             if (buffer.Length == 0)
             {
                 return false;
             }

             int size = buffer.Length;

             return CppSensitive.sensitive_find(s_instance._ptr, ref buffer[0], size);
        }

        [LuaNameSpace()]
        public static string Censor(string str)
        {
            if (s_instance == null)
            {
                pure.utils.debug.GlobalLogger.Error("CppSensitive instance is null");
                return str;
            }

            if (s_instance._ptr == IntPtr.Zero)
            {
                // Without a filter the text is returned as given, while an empty string comes back
                // as string.Empty below.
                return str;
            }

            byte[] buffer = System.Text.Encoding.UTF8.GetBytes(str);
            if (buffer.Length == 0)
            {
                return string.Empty;
            }

            int size = buffer.Length;

            // Native code rewrites the bytes in place and may shrink size. Decoding uses that
            // size, which must stay within the buffer length or GetString throws.
            CppSensitive.sensitive_censor(s_instance._ptr, ref buffer[0], ref size);
            
            str = System.Text.Encoding.UTF8.GetString(buffer, 0, size);

            return str;
        }

        [LuaNameSpace()]
        public static void Exclude(string str)
        {
            if (s_instance == null)
            {
                pure.utils.debug.GlobalLogger.Error("CppSensitive instance is null");
                return;
            }

            if (s_instance._ptr != IntPtr.Zero)
            {
                byte[] buffer = System.Text.Encoding.UTF8.GetBytes(str);
                if (buffer.Length == 0)
                {
                    return;
                }

                int size = buffer.Length;

                CppSensitive.sensitive_exclude(s_instance._ptr, ref buffer[0], size);

            }
        }

        [LuaNameSpace()]
        public static void SetMode(int mode)
        {
            if (s_instance == null)
            {
                pure.utils.debug.GlobalLogger.Error("CppSensitive instance is null");
                return;
            }

            if (s_instance._ptr != IntPtr.Zero)
            {
                CppSensitive.sensitive_setmode(s_instance._ptr, mode);
            }


        }

   #endregion

        static void read_file_system(string file, bool uncompress)
        {
            // A missing path is logged rather than thrown and leaves a zero-handle instance with
            // an empty _file, so a later Load with a non-empty path tries again.
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                pure.utils.debug.GlobalLogger.Error("CppSensitive Load File lost: " + file);

                s_instance = new CppSensitive();
                s_instance._ptr = IntPtr.Zero;
                s_instance._file = string.Empty;
                s_instance._uncompress = false;
                return;
            }

            IntPtr ptr = CppSensitive.sensitive_read_file(file, uncompress);

            if (ptr != IntPtr.Zero)
            {
                s_instance = new CppSensitive();
                s_instance._ptr = ptr;
                s_instance._file = file;
                s_instance._uncompress = uncompress;
            }
            else
            {
                // The file exists but native loading failed, so this throws and leaves s_instance
                // null, since Load cleared it first.
                throw new Exception("word pool " + file + " not exist");
            }
        }

        static void read_asset_lang(string file, bool uncompress)
        {
            // The file name is turned into a language asset id, and the asset's storage decides
            // how the native side reads it.
            string id = Asset_Lang.FileToID(file);

            Asset_Lang asset = AssetDB.instance.SelectOne<Asset_Lang>(AssetType.Lang, id);
            if (asset == null)
            {
              
                 pure.utils.debug.GlobalLogger.Error("CppSensitive Lang Asset lost: " + file);

                 s_instance = new CppSensitive();
                 s_instance._ptr = IntPtr.Zero;
                 s_instance._file = string.Empty;
                 s_instance._uncompress = false;
                 return;
            }

            if (asset.storge == AssetStorge.Local)
            {
                // Local assets are read by directory and id through the native asset reader.
                IntPtr ptr = CppSensitive.sensitive_read_asset(asset.Location(), id, uncompress);
                if (ptr != IntPtr.Zero)
                {
                    s_instance = new CppSensitive();
                    s_instance._ptr = ptr;
                    s_instance._file = file;
                    s_instance._uncompress = uncompress;
                }
                else
                {
                    throw new Exception("word pool " + file + " not exist");
                }
            }
            else if (asset.storge == AssetStorge.Persist)
            {
                string dir = asset.Location();
                  
                // Persisted assets sit in the asset's location under the name id.hashCode, read as
                // a plain file. For example, dir d, id lang and hash 42 give d/lang.42.
                string path = string.Format("{0}/{1}.{2}", dir, id, asset.hashCode);

                IntPtr ptr = CppSensitive.sensitive_read_file(path, uncompress);
                if (ptr != IntPtr.Zero)
                {
                    s_instance = new CppSensitive();
                    s_instance._ptr = ptr;
                    s_instance._file = file;
                    s_instance._uncompress = uncompress;
                }
                else
                {
                    throw new Exception("word pool " + file + " not exist");
                }
            }
            else
            {
                throw new Exception(string.Format("asset.storage {0} not supported", asset.storge));
            }
        }

        [LuaNameSpace()]
        public static void  Load(string file, bool uncompress)
        {
            if (s_instance != null)
            {
                // The same file and flag keep the current filter, including a zero-handle one left
                // by a missing file.
                if (s_instance._file == file && s_instance._uncompress == uncompress)
                {
                    return;
                }

                // Disposal releases the old native handle before a new one is read.
                s_instance.Dispose();
                s_instance = null;
            }

            // Outside game mode the path is read straight from disk; in game mode it goes through
            // the asset database.
            if (!AssetUtils.isGameMode)
            {
                read_file_system(file, uncompress);
            }
            else
            {
                read_asset_lang(file, uncompress);
            }
        }

        [XLua.BlackList()]
        public static void Load(byte[] buffer, bool unzip)
        {
            if (s_instance != null)
            {
                s_instance.Dispose();
                s_instance = null;
            }

            unsafe
            {
                // The array stays pinned for the native call; an empty array pins as a null
                // pointer with size 0.
                fixed (byte* ptr = buffer)
                {
                    CppBuffer cppBuffer = new CppBuffer();
                    cppBuffer.ptr = (IntPtr)ptr;
                    cppBuffer.size = buffer.Length;


                    IntPtr cpp_t = CppSensitive.sensitive_read_mem(cppBuffer, unzip);

                    if (cpp_t != IntPtr.Zero)
                    {
                        s_instance = new CppSensitive();
                        s_instance._ptr = cpp_t;
                        s_instance._file = "unknown";
                        s_instance._uncompress = unzip;
                    }
                    else
                    {
                        throw new Exception("sensitive_read_mem load fail");
                    }
                }

            }

        }

        [LuaNameSpace()]
        public static void Reset()
        {
            if (s_instance != null)
            {
                s_instance.Dispose();
                s_instance = null;
            }

        }

        void do_dispose()
        {

            // _disposed makes repeated Dispose calls and the finalizer free the handle only once.
            if (!_disposed)
            {
                _disposed = true;

                if (_ptr != IntPtr.Zero)
                {
                    CppSensitive.sensitive_dispose(_ptr);
                    _ptr = IntPtr.Zero;
                }

                // Clears the static slot only when it still points here, so disposing an old
                // instance never drops a newer one.
                if (object.ReferenceEquals(s_instance, this))
                {
                    s_instance = null;
                }
            }
        }

        ~CppSensitive()
        {
            do_dispose();
        }

        public void Dispose()
        {
            do_dispose();
            // Native memory is already freed, so the finalizer is no longer needed.
            GC.SuppressFinalize(this);
        }
    }



}
