/*
 * Runs the game's startup as a coroutine. Start first drives init_system, which sets up the
 * native, ticker, network and Lua settings, the canvas manager and the UI platform profile. It
 * then drives start_process, which waits for the native start reply, creates the GameEntity,
 * registers the bind steps, runs the binding and starts the entity before marking the system
 * ready. Each nested IEnumerator is stepped by hand with MoveNext and one yield of null per step,
 * so any value an inner iterator yields is dropped. BreakStep.Pause iterators are drained at two
 * points, under the same entryLog policy as EntryMonitor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VelreBex.Hotbar;
using UnityEngine;

namespace main
{
    public static class GameActivity
    {
        /// <summary>
        /// Set once in start_process and also published through AppCenter.entity.
        /// </summary>
        private static game.entry.GameEntity s_entity;

        /// <summary>
        /// Given to the exception handler as sceneInfoRetriever; it reports the previous and
        /// current scene names and whether all starters have finished, or "[scene]:None" when there
        /// is no current scene.
        /// </summary>
        static string get_scene_info()
        {
            var scene = game.scene.SceneManager.current;
            if (scene == null)
                return "[scene]:None";
            var prev = scene.previous;
            string prevname = prev != null ? prev.name : "none";
            string curname = scene.name;
            string starterInfo = game.scene.SceneManager.allStarterFinished ? "done" : "transfering";
            return string.Format("[scene]: {0} => {1}, mode = {2} \r\n", prevname, curname, starterInfo);
        }

        /// <summary>
        /// Assigned to LuaManager.onLuaEvnCreate; it adds each hotfix assembly to the Lua manager
        /// and then logs.
        /// </summary>
        static void on_luastate_create_cb()
        {
            var ass = pure.assetdb.HotfixDll.hotAssemblies;
            foreach (var assmbly in ass)
                pure.lua.LuaManager.Add(assmbly);
            game.entry.EntryMonitor.Log("on_create_enviorment done");
        }

        public static IEnumerator Start(pure.assetdb.GameArguments arg)
        {
            // Both policies are set before the first pause or log below reads them.
            game.entry.EntryMonitor.policy = arg.entryLog;
            pure.assetdb.BreakStep.policy = arg.entryLog;

            { // init system
                var it = init_system(arg);
                // Each inner MoveNext costs one frame here, and whatever the inner iterator yields
                // is ignored.
                while (it.MoveNext())
                    yield return null;
                Debug.Log("GameActivity Start");
                it = start_process(arg);
                while (it.MoveNext())
                    yield return null;
            }
        }

        static IEnumerator init_system(pure.assetdb.GameArguments args)
        {
            var pause = pure.assetdb.BreakStep.Pause("init_system");
            while (pause.MoveNext())
                yield return null;

            pure.scene.ExceptionHandler_Dll.sceneInfoRetriever = get_scene_info;

            // modules.start ----------------------

            game.native.HotfixNative.Start();
            game.manager.HotfixTicker.Start();
            game.net.HotfixNet.Start();
            // forceNoNewwork replaces the configured server mode with Standalone.
            pure.lua.LuaManager.serverMode = args.forceNoNewwork ? pure.net.ServerMode.Standalone : args.serverMode;
            pure.lua.LuaManager.runners = args.root.GetComponents<pure.lua.ILuaRunner>();
            // This only stores the callback; it runs when the Lua manager creates its environment.
            pure.lua.LuaManager.onLuaEvnCreate = on_luastate_create_cb;
            game.entry.EntryMonitor.Log("init_lua_enviorment done");

            // 可以开始初始化UI Manager了
            game.mediator.CanvasManager.Init(args.layerSetting);
            pure.ui.UIManager.uiAudioSource = game.mediator.CanvasManager.uiAudioSource;
            // The profile must be initialised before install_panel_policy, which reads IsDesktop
            // and hands over IsPanelEnabled.
            UiPlatformProfile.Initialize(args.pcDebuging);
            pure.assetdb.AssetUtils.isPcDebuging = args.pcDebuging;
            install_panel_policy();

            game.entry.EntryMonitor.Log("init_system done");
        }

        /// <summary>
        /// Finds the two public static PanelManager setters by reflection. If either is missing,
        /// desktop mode throws InvalidOperationException and mobile mode returns without setting a
        /// policy. Otherwise it passes the desktop flag, then IsPanelEnabled as a Func&lt;string,
        /// bool&gt;.
        /// </summary>
        static void install_panel_policy()
        {
            System.Reflection.MethodInfo profileSetter = typeof(game.mediator.PanelManager).GetMethod(
                "SetDesktopProfile",
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
            System.Reflection.MethodInfo predicateSetter = typeof(game.mediator.PanelManager).GetMethod(
                "SetPanelEnabledPredicate",
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);

            if (profileSetter == null || predicateSetter == null)
            {
                if (UiPlatformProfile.IsDesktop)
                    throw new InvalidOperationException(
                        "Desktop UI requires a game.dll with the PanelManager platform contract. " +
                        "Rebuild the Editor or Player variant from the canonical game sources.");
                return;
            }

            profileSetter.Invoke(null, new object[] { UiPlatformProfile.IsDesktop });
            predicateSetter.Invoke(null, new object[] { (Func<string, bool>)UiPlatformProfile.IsPanelEnabled });
        }

        static IEnumerator start_process(pure.assetdb.GameArguments arg)
        {
            // Sends the start form to the native side and waits one frame at a time until it
            // reports isDone; nothing after this point runs before then.
            var form = new game.native.NativeForm_Start();
            pure.native.NativeManager.Send(form);
            while (form.isDone == false)
                yield return null;
            game.entry.EntryMonitor.Log("recv NativeForm_Start");

            // With forceNoNewwork set, the native network is closed after the start reply, in line
            // with the Standalone mode chosen in init_system.
            if (arg.forceNoNewwork)
                pure.native.NativeManager.CloseNetwork();

            s_entity = new game.entry.GameEntity() { args = arg };
            game.central.AppCenter.entity = s_entity;
            var pause = pure.assetdb.BreakStep.Pause("BindRunner");
            while (pause.MoveNext())
                yield return null;
            // The mediator and mono wrappers initialise at once; the other four are registered
            // with BindRunner.Add, keyed by BindMethod, before the BindRunner below is built with
            // arg.bindMethod and run.
            registerWrap.MediatorWrap.Init();
            registerWrap.MonoWrap.Init();
            pure.assetdb.BindRunner.Add(pure.assetdb.BindMethod.StateMachine, registerWrap.MachineWrap.Init);
            pure.assetdb.BindRunner.Add(pure.assetdb.BindMethod.BehaveTree, registerWrap.TreeWrap.Init);
            pure.assetdb.BindRunner.Add(pure.assetdb.BindMethod.KeyValue, registerWrap.PropertyWrap.Init);
            pure.assetdb.BindRunner.Add(pure.assetdb.BindMethod.XLua, bind_lua);
            {//绑定
                // With bindAsync, BindAsync is stepped one MoveNext per frame; otherwise Bind
                // finishes in a single call.
                if (arg.bindAsync)
                {
                    var bindHelper = new pure.assetdb.BindRunner(arg.bindMethod);
                    var it = bindHelper.BindAsync();
                    while (it.MoveNext())
                        yield return null;
                }
                else
                {
                    var bindHelper = new pure.assetdb.BindRunner(arg.bindMethod);
                    bindHelper.Bind();
                }
                game.entry.EntryMonitor.Log("Wrapper Bind Done");
            }
            {
                // The entity starts only after binding has finished.
                var it = s_entity.Start();
                while (it.MoveNext())
                    yield return null;
            }
            // 这个开关决定开始加载streaming 资源
            pure.assetdb.AssetUtils.systemReady = true;
            game.entry.EntryMonitor.Log("Game Start Complete");
        }

        /// <summary>
        /// Registered as the XLua bind step.
        /// </summary>
        static void bind_lua()
        {
            XLua.XLuaRegister.Init();
        }

        /// <summary>
        /// Quit has no body, so calling it has no effect.
        /// </summary>
        public static void Quit()
        {
        }
    }

    /// <summary>
    /// Task that runs XLuaRegister.Init. Run and RunAsync do the same synchronous work between
    /// StartWatch and StopWatch, and complete is set to true before the watch stops.
    /// </summary>
    internal class Starter_LuaEnvirorment : pure.utils.task.AsycTaskCore
    {
        public override void Run()
        {
            base.StartWatch();
            execute();
            base.StopWatch();
        }

        public override void RunAsync()
        {
            base.StartWatch();
            execute();
            base.StopWatch();
        }

        void execute()
        {
            //Init
            XLua.XLuaRegister.Init();
            complete = true;
        }
    }


}
