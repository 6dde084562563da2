/*
 * Chooses the INativeInterface used to talk to the host platform and supplies two in-process
 * simulators that answer native requests without a real native layer. GetInterface builds a new
 * instance on each call. It prefers a registered custom factory, then the WebGL simulator when
 * assets are read over HTTP, and otherwise the editor simulator. Both simulators route CallMethod
 * by the request's "method" field. They fill in canned reply fields on the same JsonNode and pass
 * it back through NativeManager.OnReply, synchronously except for "multi_form", which replies over
 * several seconds from a coroutine. The two simulators differ only in the "runtime" and "lang"
 * values they report at start.
 */
using pure.assetdb;
using pure.utils.json;
using UnityEngine;

namespace pure.native
{
    public static class NativeFactory
    {
        /// <summary>
        /// When set, this delegate replaces the built-in choice entirely, so GetInterface returns
        /// whatever the callback returns.
        /// </summary>
        public static NativeFactoryCallback customeFactory = null;

        public static INativeInterface GetInterface()
        {
            if (customeFactory != null)
            {
                return customeFactory();
            }

            // WebGL simulation is chosen only for the WebHttp read mode; every other mode falls
            // through to the editor simulator.
            if (AssetDB.readMode == AssetReadMode.WebHttp)
            {
                return new NativeImpl_WebGL();
            }

            return new NativeImpl_Editor();
        }

        public delegate INativeInterface NativeFactoryCallback();
    }

    /// <summary>
    /// Simulates the native side inside the editor: each request is answered by editing the request
    /// node and replying with it, so callers see their own fields, including guid, echoed back.
    /// </summary>
    public class NativeImpl_Editor : INativeInterface
    {
        /// <summary>
        /// Fixed network status reported both by GetNetStatus and as "netStatus" in the start
        /// reply.
        /// </summary>
        private const int NET = 3;

        /// <summary>
        /// A method name that is not listed is logged and echoed back unchanged, so any form still
        /// gets exactly one reply.
        /// </summary>
        void INativeInterface.CallMethod(JsonNode o)
        {
            switch ((string) o["method"])
            {
                case "requestStart":
                    simulate_start(o);
                    break;
                case "requestLogin":
                    simulate_login(o);
                    break;
                case "requestCharge":
                    simulate_charge(o);
                    break;
                case "logout":
                    simulate_logout(o);
                    break;
                case "requestLoginTypes":
                    simulate_login_types(o);
                    break;
                case "dialog":
                    simulate_dialog(o);
                    break;
                case "requestPermission":
                    simulate_permission(o);
                    break;
                case "multi_form":
                    pure.utils.task.CoroutineTask.StartCoroutine(test_multi_form(o));
                    break;
                default:
                    print_native_method(o);
                    simulate_callback(o);
                    break;
            }
        }

        /// <summary>
        /// Replies four times with "phase" 0 to 3, about one second apart. The same node is changed
        /// and resent each time, so a listener that keeps the node sees its phase change later.
        /// </summary>
        private static System.Collections.IEnumerator test_multi_form(JsonNode o)
        {
            for (var i = 0; i < 4; i++)
            {
                o["phase"] = i;
                NativeManager.OnReply(o);
                // The delay enumerator is pumped here one frame at a time, with yield return null,
                // instead of being yielded directly.
                var e = pure.utils.task.CoroutineTask.Delay(1f);
                while (e.MoveNext())
                {
                    yield return null;
                }
            }
        }

        void INativeInterface.Log(string message, UnityEngine.Object context, LogType type)
        {
            UnityEngine.Debug.unityLogger.Log(type, message, context);
        }

        /// <summary>
        /// Only "getBuildConfig" is supported, and it returns the config as a JSON string rather
        /// than a node; any other method throws ArgumentException.
        /// </summary>
        object INativeInterface.InvokeMethod(JsonNode arg)
        {
            if ((string) arg["method"] == "getBuildConfig")
            {
                var jo = new JsonObject();
                jo["versionCode"] = int.MaxValue;
                jo["versionName"] = "1.0.35";
                jo["buildType"] = "debug";
                jo["channel"] = "alpha";
                return jo.ToString();
            }

            throw new System.ArgumentException("cmd is not support invoke");
        }

        int INativeInterface.GetNetStatus()
        {
            return NET;
        }

        private static void print_native_method(JsonNode o)
        {
            pure.utils.debug.GlobalLogger.Log("native method call:\r\n" + o.ToString(0));
        }

        /// <summary>
        /// Throws unless NativeManager.debugConfigHttp has been set beforehand, because that value
        /// becomes the "configURL" in the start reply.
        /// </summary>
        private static void simulate_start(JsonNode jo)
        {
            if (string.IsNullOrEmpty(NativeManager.debugConfigHttp))
            {
                throw new System.Exception("debugConfigHttp is None, Please assign it in GameStart");
            }

            jo["netStatus"] = NET;
            jo["brand"] = "alpha";
            jo["mode"] = "debug";
            jo["deviceId"] = SystemInfo.deviceUniqueIdentifier;
            jo["configURL"] = NativeManager.debugConfigHttp;
            jo["runtime"] = "editor";
            jo["lang"] = string.Empty;

            // versionCode is int.MaxValue, which is at least as large as any real version code it
            // might be compared with.
            jo["versionCode"] = int.MaxValue;
            jo["versionName"] = "1.0.35";
            jo["downloadPolicy"] = 0;
            jo["installDir"] = Application.persistentDataPath + "/download/";
            NativeManager.OnReply(jo);
        }

        /// <summary>
        /// Sends two messages in order: the request tagged "recvLogout", then a fresh message with
        /// the method "startLogin".
        /// </summary>
        private static void simulate_logout(JsonNode jo)
        {
            jo.Add("method", "recvLogout");
            NativeManager.OnReply(jo);

            var js = new JsonObject();
            js.Add("method", "startLogin");
            NativeManager.OnReply(js);
        }

        private static void simulate_login(JsonNode jo)
        {
            // The code is built from the request's account, for example account "bob" gives
            // "testCode_bob".
            jo["code"] = "testCode_" + ((string) jo["account"]);
            jo["entrance"] = "auto";
            NativeManager.OnReply(jo);
        }

        private static void simulate_charge(JsonNode jo)
        {
            jo["code"] = 1;
            NativeManager.OnReply(jo);
        }

        private static void simulate_dialog(JsonNode jo)
        {
            jo["result"] = true;
            NativeManager.OnReply(jo);
        }

        private static void simulate_permission(JsonNode jo)
        {
            jo["result"] = true;
            NativeManager.OnReply(jo);
        }

        private static void simulate_callback(JsonNode jo)
        {
            NativeManager.OnReply(jo);
        }

        /// <summary>
        /// Removes "Weixin" from the comma-separated list. For example, "Guest,Weixin,Phone"
        /// becomes "Guest,Phone". A comma is added after an item unless that item was last in the
        /// original list.
        /// </summary>
        private static void simulate_login_types(JsonNode jo)
        {
            var arr = ((string) jo["LoginTypes"]).Split(',');
            var s = new System.Text.StringBuilder();
            for (int i = 0, l = arr.Length; i < l; i++)
            {
                var a = arr[i];
                if ("Weixin" == a)
                    continue;
                s.Append(a);
                if (i != l - 1)
                {
                    s.Append(",");
                }
            }

            jo["LoginTypes"] = s.ToString();

            NativeManager.OnReply(jo);
        }

        bool INativeInterface.IsValidate()
        {
            return true;
        }
    }

    /// <summary>
    /// Same simulator as the editor version, but reports runtime "webgl" and lang "zh_cn" on start.
    /// </summary>
    public class NativeImpl_WebGL : INativeInterface
    {
        private const int NET = 3;

        /// <summary>
        /// Dispatch matches the editor simulator; unlisted methods are logged and echoed back
        /// unchanged.
        /// </summary>
        void INativeInterface.CallMethod(JsonNode o)
        {
            switch ((string) o["method"])
            {
                case "requestStart":
                    simulate_start(o);
                    break;
                case "requestLogin":
                    simulate_login(o);
                    break;
                case "requestCharge":
                    simulate_charge(o);
                    break;
                case "logout":
                    simulate_logout(o);
                    break;
                case "requestLoginTypes":
                    simulate_login_types(o);
                    break;
                case "dialog":
                    simulate_dialog(o);
                    break;
                case "requestPermission":
                    simulate_permission(o);
                    break;
                case "multi_form":
                    pure.utils.task.CoroutineTask.StartCoroutine(test_multi_form(o));
                    break;
                default:
                    print_native_method(o);
                    simulate_callback(o);
                    break;
            }
        }

        /// <summary>
        /// Four replies with phase 0 to 3, one second apart, all made with the same node.
        /// </summary>
        private static System.Collections.IEnumerator test_multi_form(JsonNode o)
        {
            for (var i = 0; i < 4; i++)
            {
                o["phase"] = i;
                NativeManager.OnReply(o);
                var e = pure.utils.task.CoroutineTask.Delay(1f);
                while (e.MoveNext())
                {
                    yield return null;
                }
            }
        }

        void INativeInterface.Log(string message, UnityEngine.Object context, LogType type)
        {
            UnityEngine.Debug.unityLogger.Log(type, message, context);
        }

        /// <summary>
        /// Supports only "getBuildConfig"; it returns a JSON string and throws for any other
        /// method.
        /// </summary>
        object INativeInterface.InvokeMethod(JsonNode arg)
        {
            if ((string) arg["method"] == "getBuildConfig")
            {
                var jo = new JsonObject();
                jo["versionCode"] = int.MaxValue;
                jo["versionName"] = "1.0.35";
                jo["buildType"] = "debug";
                jo["channel"] = "alpha";
                return jo.ToString();
            }

            throw new System.ArgumentException("cmd is not support invoke");
        }

        int INativeInterface.GetNetStatus()
        {
            return NET;
        }

        private static void print_native_method(JsonNode o)
        {
            pure.utils.debug.GlobalLogger.Log("native method call:\r\n" + o.ToString(0));
        }

        /// <summary>
        /// Throws when debugConfigHttp is empty, because it is reported as "configURL".
        /// </summary>
        private static void simulate_start(JsonNode jo)
        {
            if (string.IsNullOrEmpty(NativeManager.debugConfigHttp))
            {
                throw new System.Exception("debugConfigHttp is None, Please assign it in GameStart");
            }

            jo["netStatus"] = NET;
            jo["brand"] = "alpha";
            jo["mode"] = "debug";
            jo["deviceId"] = SystemInfo.deviceUniqueIdentifier;
            jo["configURL"] = NativeManager.debugConfigHttp;
            jo["runtime"] = "webgl";
            jo["lang"] = "zh_cn";

            jo["versionCode"] = int.MaxValue;
            jo["versionName"] = "1.0.35";
            jo["downloadPolicy"] = 0;
            jo["installDir"] = Application.persistentDataPath + "/download/";
            NativeManager.OnReply(jo);
        }

        /// <summary>
        /// Replies "recvLogout" first and then sends a separate "startLogin" message.
        /// </summary>
        private static void simulate_logout(JsonNode jo)
        {
            jo.Add("method", "recvLogout");
            NativeManager.OnReply(jo);

            var js = new JsonObject();
            js.Add("method", "startLogin");
            NativeManager.OnReply(js);
        }

        private static void simulate_login(JsonNode jo)
        {
            jo["code"] = "testCode_" + ((string) jo["account"]);
            jo["entrance"] = "auto";
            NativeManager.OnReply(jo);
        }

        private static void simulate_charge(JsonNode jo)
        {
            jo["code"] = 1;
            NativeManager.OnReply(jo);
        }

        private static void simulate_dialog(JsonNode jo)
        {
            jo["result"] = true;
            NativeManager.OnReply(jo);
        }

        private static void simulate_permission(JsonNode jo)
        {
            jo["result"] = true;
            NativeManager.OnReply(jo);
        }

        private static void simulate_callback(JsonNode jo)
        {
            NativeManager.OnReply(jo);
        }

        /// <summary>
        /// Filters "Weixin" out of the comma list, as the editor simulator does.
        /// </summary>
        private static void simulate_login_types(JsonNode jo)
        {
            var arr = ((string) jo["LoginTypes"]).Split(',');
            var s = new System.Text.StringBuilder();
            for (int i = 0, l = arr.Length; i < l; i++)
            {
                var a = arr[i];
                if ("Weixin" == a)
                    continue;
                s.Append(a);
                if (i != l - 1)
                {
                    s.Append(",");
                }
            }

            jo["LoginTypes"] = s.ToString();

            NativeManager.OnReply(jo);
        }

        bool INativeInterface.IsValidate()
        {
            return true;
        }
    }
}
