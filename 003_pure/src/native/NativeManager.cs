/*
 * Static bridge between game code, including Lua through xLua bindings, and the native platform
 * layer that Start selects. Outgoing requests take ids from one shared counter. GET forms are
 * registered with a response handler for their method before sending, so OnReply can route a JSON
 * reply by its "method" field. The same handler map also holds command callbacks added by
 * AddHandler. Network state comes from a native bit mask unless CloseNetwork has forced it off,
 * and calls fall back to an editor implementation or are dropped when the native interface is not
 * valid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using pure.utils.json;
using pure.utils.debug;
using pure.lua;
using XLua;

namespace pure.native
{
    /// <summary>
    /// LuaCallCSharp and BlackList are xLua attributes: the class gets generated Lua bindings, and
    /// BlackList members are left out of them.
    /// </summary>
    [LuaNameSpace]
    [LuaCallCSharp]
    public static class NativeManager
    {
        /// <summary>
        /// Bits in the value from GetNetStatus: 3 means connected over wifi, 1 connected without
        /// wifi, 0 offline.
        /// </summary>
        [Flags]
        enum Net
        {
            Connect = 1 << 0,
            Wifi = 1 << 1,
        }
        [BlackList]
        public static string AndroidPackage = "";
        public static INativeInterface native;
        /// <summary>
        /// Editor implementation used in place of a missing or invalid native interface.
        /// </summary>
        private readonly static INativeInterface fake = new NativeImpl_Editor();
        [BlackList]
        public static string debugConfigHttp;
        [LuaNameSpace]
        public static bool network
        {
            get
            {
                // CloseNetwork forces offline whatever the real status is, until OpenNetwork is
                // called.
                if (s_network_closed)
                {
                    return false;
                }
                return (GetNetStatus() & (int)Net.Connect) != 0;
            }
        }
        [LuaNameSpace]
        public static bool wifi
        {
            get
            {
                if (s_network_closed)
                {
                    return false;
                }
                return (GetNetStatus() & (int)Net.Wifi) != 0;
            }
        }
        static bool s_network_closed = false;
        [BlackList]
        public static JsonNode sdkInfo;
        [BlackList]
        public static JsonNode configInfo;
        /// <summary>
        /// These read fields of sdkInfo, which must be assigned first.
        /// </summary>
        public static string channel
        {
            get
            {
                return (string)sdkInfo["brand"];
            }
        }
        public static string buildType
        {
            get
            {
                return (string)sdkInfo["mode"];
            }
        }
        public static int appVersion
        {
            get
            {
                return (int)sdkInfo["versionCode"];
            }
        }
        public static string appInstallDir
        {
            get
            {
                return (string)sdkInfo["installDir"];
            }
        }
        public static AppDownloadPolicy downLoadPolicy
        {
            get
            {
                return (AppDownloadPolicy)(int)sdkInfo["downloadPolicy"];
            }
        }
        #region 外壳获取
        public static void Start()
        {
            native = NativeFactory.GetInterface();
        }
        [LuaNameSpace]
        public static void CloseNetwork()
        {
            s_network_closed = true;
        }
        [LuaNameSpace]
        public static void OpenNetwork()
        {
            s_network_closed = false;
        }
        [LuaNameSpace]
        public static int GetNetStatus()
        {
            // Falls back to the editor implementation when Start has not run or the interface
            // reports itself invalid.
            return (native != null && native.IsValidate()) ? native.GetNetStatus() : fake.GetNetStatus();
        }

        [BlackList]
        public static void Log(string message, UnityEngine.Object context, LogType type)
        {
            native.Log(message, context, type);
        }
        #endregion
        #region Http相关
        /// <summary>
        /// Keyed by method or command name and shared by form-response handlers and AddHandler
        /// callbacks, so each name keeps whichever handler was registered first.
        /// </summary>
        static Dictionary<string, NativeHandler> handlers = new Dictionary<string, NativeHandler>();
        /// <summary>
        /// Shared id counter for forms and direct calls; ids start at 1 and each use takes the
        /// next.
        /// </summary>
        static int uniqueId = 1;
        [BlackList]
        public static void Send(NativeForm form)
        {
            form.guid = uniqueId++;
            if (form.formType == NativeFormType.Get)
            {
                // Only GET forms are tracked for replies; the handler for a method is created on
                // first use.
                if (!handlers.TryGetValue(form.method, out NativeHandler handler))
                {
                    handler = new NativeHandler_FormResponse();
                    handlers.Add(form.method, handler);
                }
                handler.Add(form);
            }
            // Registration comes first so the handler already holds the form when its reply
            // arrives.
            form.Send();
        }

        [LuaNameSpace]
        public static void Send(LuaTable tb)
        {
            Send(new NativeForm_Lua(tb, null));
        }
        [LuaNameSpace]
        public static void Send(LuaTable tb, LuaFunction callBack)
        {
            Send(new NativeForm_Lua(tb, callBack));
        }
        [LuaNameSpace]
        public static void DeleteForm(LuaTable tb)
        {
            // Needs both guid and method in the table; without them, or for a handler that is not
            // a form handler, nothing is removed.
            if (tb.TryGet("guid", out int guid) && tb.TryGet("method", out string method) && handlers.TryGetValue(method, out NativeHandler handler))
            {
                if (handler is NativeHandler_FormResponse lua)
                {
                    lua.Remove(guid);
                }
            }
        }
        [BlackList]
        public static void OnReply(JsonNode o)
        {
            var method = (string)o["method"];
            // Replies for a method with no handler are dropped.
            if (handlers.TryGetValue(method, out var handler))
            {
                handler.OnReply(o);
            }
        }
        [BlackList]
        public static void SetAppProperty(string propertyName, JsonNode info)
        {
            // Sets the property on the Lua AppCenter table, converting the JSON to Lua values;
            // does nothing if that table is not found.
            if (LuaManager.TryGet("AppCenter", out LuaTable tb))
            {
                tb.Set(propertyName, JsonLua.ToLua(info));
            }
        }
        [LuaNameSpace]
        public static void AddHandler(string command, LuaFunction func)
        {
            // Wraps the Lua function as an Action<JsonNode> so it goes through the same
            // registration.
            AddHandler(command, func.Action<JsonNode>);
        }
        [BlackList]
        public static void AddHandler(string command, Action<JsonNode> call)
        {
            // The first registration for a command wins; later ones are ignored, not replaced.
            if (!handlers.ContainsKey(command))
            {
                handlers.Add(command, new NativeHandler_Delegate(call));
            }
        }
        [BlackList]
        public static void ClearHandler()
        {
            handlers.Clear();
        }
        #endregion

        public const string CALL_REBOOT = "reboot";
        [LuaNameSpace]
        public static void Reboot()
        {
            var o = new JsonObject();
            o.Add("method", CALL_REBOOT);
            o.Add("guid", uniqueId++);
            // Goes through CallOrSimulate so a reboot request still reaches the editor
            // implementation when no native layer is valid.
            CallOrSimulate(o);
        }
        [BlackList]
        public const string CALL_ALERT = "alert";
        [BlackList]
        public const string CALL_TOAST = "toast";
        /// <summary>
        /// Unlike Call, an invalid native interface sends the call to the editor implementation
        /// instead of dropping it.
        /// </summary>
        [BlackList]
        public static void CallOrSimulate(JsonNode o)
        {
            (native.IsValidate() ? native : fake).CallMethod(o);
        }
        [BlackList]
        public static void Call(JsonNode o)
        {
            if (native.IsValidate())
            {
                native.CallMethod(o);
            }
        }
        public static void Alert(string content)
        {
            Alert("Alert", content);
        }
        [LuaNameSpace]
        public static void Alert(string title, string content)
        {
            // Alert and Toast have no fallback: without a valid native interface nothing is sent.
            if (!native.IsValidate())
            {
                return;
            }
            var o = new JsonObject();
            o.Add("method", CALL_ALERT);
            o.Add("title", title);
            o.Add("content", content);
            o.Add("guid", uniqueId++);
            native.CallMethod(o);
        }

        [LuaNameSpace]
        public static void Toast(string content)
        {
            if (!native.IsValidate())
            {
                return;
            }
            var o = new JsonObject();
            o.Add("method", CALL_TOAST);
            o.Add("content", content);
            o.Add("guid", uniqueId++);
            native.CallMethod(o);
        }
    }
}
