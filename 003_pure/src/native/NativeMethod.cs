/*
 * Gathers the string names of native-side actions: start, login types and login, permission,
 * dialog, charge, logout, toast, alert, reboot, build config, installer and app download progress.
 * The values are what get matched, and several constant names differ from their text. For example,
 * CALL_LOGOUT is "logout" and REQUEST_INSTALL is "requestInstaller".
 */
using pure.lua;

namespace pure.native {
    [LuaNameSpace]
    public static class NativeMethod {
        /// <summary>
        /// 请求启动browser
        /// </summary>
        [LuaNameSpace]
        public const string REQUEST_START = "requestStart";

        [LuaNameSpace]
        public const string REQUEST_LOGIN_TYPES = "requestLoginTypes";

        [LuaNameSpace]
        public const string REQUEST_PERMISSION = "requestPermission";

        [LuaNameSpace]
        public const string REQUEST_DIALOG = "dialog";

        [LuaNameSpace]
        public const string START_LOGIN = "startLogin";

        [LuaNameSpace]
        public const string REQUEST_LOGIN = "requestLogin";

        [LuaNameSpace]
        public const string REQUEST_CHARGE = "requestCharge";

        [LuaNameSpace]
        public const string CALL_LOGOUT = "logout";

        [LuaNameSpace]
        public const string RECV_LOGOUT = "recvLogout";

        [LuaNameSpace]
        public const string CALL_TOAST = "toast";

        [LuaNameSpace]
        public const string CALL_ALERT = "alert";

        [LuaNameSpace]
        public const string CALL_REBOOT = "reboot";

        /// <summary>
        /// This is the only constant without LuaNameSpace, so unlike its neighbours it is not
        /// marked for the Lua namespace export.
        /// </summary>
        public const string INVOKE_BUILD_CONFIG = "getBuildConfig";

        [LuaNameSpace]
        public const string REQUEST_INSTALL = "requestInstaller";

        [LuaNameSpace]
        public const string REQUEST_DOWNLOAD_PROGRESS = "requestAppDownloadProcess";

        [LuaNameSpace]
        public const string CALL_DOWNLOAD_PROGRESS = "callAppDownloadProcess";
    }
}
