/*
 * Restarts the Lua side of login as one coroutine: native handlers are cleared, the Lua manager is
 * reloaded and started, the restart callback fires, language data is pushed into the Lua state,
 * and SDK and config info are published as app properties. Each stage sits behind a named
 * BreakStep pause, and each inner enumerator is drained one frame per step before the next stage
 * begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;

using pure.assetdb;
using pure.lua;
using pure.native;
using pure.lang;

namespace game.entry
{
    class LoginNode_StartLua : GameLoginTask
    {
        protected override IEnumerator Run() {
            // Handlers are cleared before the reload, so none is left from the earlier run when
            // the new Lua code starts.
            NativeManager.ClearHandler();
            var e = LuaManager.Reload();
            while (e.MoveNext())
                yield return null;
            e = BreakStep.Pause("Luamanger::start");
            while (e.MoveNext())
                yield return null;
            e = LuaManager.Start();
            while (e.MoveNext())
                yield return null;
            e = BreakStep.Pause("Luamanger::onRestart");
            while (e.MoveNext())
                yield return null;
            LuaManager.onRestart?.Invoke();
            e = BreakStep.Pause("Xlang::SetupLuaLang");
            while (e.MoveNext())
                yield return null;
            // Runs after Start and onRestart, so the language is applied to the Lua state that
            // LuaManager holds after the restart.
            XLang.CallLang(LuaManager.luaState);
            e = BreakStep.Pause("NativeManager::SetAppProperty");
            while (e.MoveNext())
                yield return null;
            NativeManager.SetAppProperty("sdkInfo",NativeManager.sdkInfo);
            NativeManager.SetAppProperty("configInfo", NativeManager.configInfo);
        }
    }

}
