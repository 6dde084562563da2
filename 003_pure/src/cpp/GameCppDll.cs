/*
 * Shared bridge to the native game library. It holds the library name used by the DllImports of
 * the cpp classes and routes native log output into GlobalLogger. It also frees native allocations
 * and forwards package names, messages and a CPU tick counter to native code.
 */
using System;
using System.Runtime.InteropServices;
using AOT;

using pure.physic;
using pure.utils.debug;
using pure.utils.json;

namespace pure.cpp
{

    public static class GameCppDll
    {
        #region gamecppDll
        public const string DLL = "gamecppDll";

        [DllImport(GameCppDll.DLL, CallingConvention = CallingConvention.Cdecl)]
        extern static int cpp_set_logger(CppLogCallback d, int logLevel);


        [DllImport(GameCppDll.DLL, CallingConvention = CallingConvention.Cdecl)]
        extern static int cpp_set_package_name(string name);


        [DllImport(GameCppDll.DLL, CallingConvention = CallingConvention.Cdecl)]
        extern static void cpp_send_message_to_native(string name, bool mainthread);

        [DllImport(GameCppDll.DLL, CallingConvention = CallingConvention.Cdecl)]
        extern static long cpp_get_cpu_tick();

        #endregion

        [DllImport(GameCppDll.DLL, CallingConvention = CallingConvention.Cdecl)]
        extern static void cpp_free_memory(IntPtr p);

        /// <summary>
        /// Marked as a reverse P/Invoke target so that ahead-of-time compiled builds can call this
        /// static method from native code. Log types other than Log, Warning and Error are dropped.
        /// </summary>
        [MonoPInvokeCallback(typeof(CppLogCallback))]
        static void print_string(string s, int type)
        {

            switch (type)
            {
                case (int)pure.physic.CppLogType.Log:
                    GlobalLogger.Log(s);
                    break;
                case (int)pure.physic.CppLogType.Warning:
                    GlobalLogger.Warn(s);
                    break;
                case (int)pure.physic.CppLogType.Error:
                    GlobalLogger.Error(s);
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Releases memory the native library allocated, as CppZipper does after copying a result.
        /// </summary>
        public static void FreeMemory(IntPtr ptr)
        {
            cpp_free_memory(ptr);
        }

        /// <summary>
        /// Keeps the delegate handed to the native logger alive while native code holds it.
        /// </summary>
        static CppLogCallback s_logger;

        public static void Start()
        {
            // Registers print_string with level Log; the assignment stores the delegate in
            // s_logger within the same expression.
            cpp_set_logger(s_logger = print_string, (int)pure.physic.CppLogType.Log);
        }

        public static void SetPackageName(string name)
        {
            // Dots become slashes and a trailing slash is ensured; for example, a.b.c becomes
            // a/b/c/, and a/b/ stays a/b/.
            name = name.Replace(".", "/");
            if (!name.EndsWith("/"))
            {
                name += "/";
            }
            cpp_set_package_name(name);
        }

        public static void SendMessageToNative(string msg, bool mainThread)
        {
            cpp_send_message_to_native(msg, mainThread);
        }

        public static void SendMessageObjToNative(JsonObject node, bool mainThread)
        {
            // Writes cpp = true into the caller's node before serializing, so the object passed in
            // is changed.
            node["cpp"] = true;
            cpp_send_message_to_native(node.ToString(), mainThread);
        }

        public static long GetCpuTick()
        {
            return  cpp_get_cpu_tick();
        }
    }
    
}
