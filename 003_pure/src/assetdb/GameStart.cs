/*
 * Starts the game from a MonoBehaviour coroutine. It copies settings from args into static config,
 * starts native and ticker services, then steps the first-stage loader's enumerator until it ends.
 * Only after that does it find the activity type by name, call its public static Start with args,
 * step that enumerator too, and set isDone.
 */
using System;
using System.Collections;
using System.Reflection;
using pure.cpp;
using pure.native;
using pure.ticker;
using UnityEngine;

namespace pure.assetdb
{
    /// <summary>
    /// The bootstrap component: sets what the start reads from its arguments, runs the first stage
    /// (the IAotLoader AotLoaderFactory gives), then finds the activity in the hot assemblies and
    /// runs its Start(GameArguments) to the end.
    /// </summary>
    public class GameStart : MonoBehaviour
    {
        public GameArguments args = new GameArguments();
        public AotLoaderSetting loaderBar = new AotLoaderSetting();

        public bool isDone { get; private set; }

        private IEnumerator Start()
        {
            AssetDB.readMode = args.readMode;
            AssetLoadLog.policy = args.assetLog;
            BreakStep.policy = args.entryLog;
            NativeManager.AndroidPackage = args.androidPackage;
            NativeManager.debugConfigHttp = args.GetConfigURL();
            // When args gives no root, the root defaults to this GameObject.
            if (!args.root)
                args.root = gameObject;
            GameCppDll.Start();
            GameTicker.Start();

            var loader = AotLoaderFactory.GetLoader();
            loader.root = args.root;
            loader.loaderBar = loaderBar;
            loader.assemblies = args.assemblies;
            loader.metadatas = new string[0];
            Debug.Log("GameStart: " + loader.GetType().Name);
            var e = loader.Start();
            // Each MoveNext runs once per frame, and the yielded values are dropped, so a nested
            // wait is polled frame by frame rather than handed to Unity.
            while (e.MoveNext())
                yield return null;

            var start = find_activity().GetMethod("Start", BindingFlags.Public | BindingFlags.Static);
            Debug.Log("GameStart: " + args.activity);
            e = (IEnumerator)start.Invoke(null, new object[] { args });
            while (e.MoveNext())
                yield return null;
            isDone = true;
            Debug.Log("GameStart: done");
        }

        private Type find_activity()
        {
            // Assemblies are searched in order and the first match wins; Assembly.GetType needs
            // the namespace-qualified name.
            foreach (var a in HotfixDll.hotAssemblies)
            {
                var t = a.GetType(args.activity);
                if (t != null)
                    return t;
            }

            throw new Exception(args.activity + " is not in the hot assemblies");
        }
    }
}
