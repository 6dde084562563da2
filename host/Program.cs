// The stand-in host: does the Unity player's part and no more. It sets the player's folders, starts the
// config server stand-in on loopback, lays the scene objects the code looks up, adds the bootstrap
// component GameStart with its arguments and runs frames until the start ends or fails. The log goes to
// the console.
//   host [app|hot|web|localweb]
//   app      : the start from streaming assets (AssetReadMode.AssetBundle, HotAsset false)
//   hot      : the same with HotAsset true; the server offers a higher version, so the start updates
//   web      : AssetReadMode.WebHttp, everything from the server
//   localweb : AssetReadMode.Local_Web
// `host --make-data <data> <out> <hot assemblies>` is the build step that makes the data set (DataMaker.cs).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using pure.assetdb;
using pure.net;
using pure.ui;
using pure.utils.fileTools;
using UnityEngine;
using UnityEngine.StandIn;
using Object = UnityEngine.Object;

namespace host
{
    // the scene's layer setting component
    public sealed class LayerSetting : LayerSetting_Dll
    {
    }

    public static class Program
    {
        private const float FRAME = 1f / 30f;
        private const int TIMEOUT_SECONDS = 120;

        private static bool s_failed;

        public static int Main(string[] argv)
        {
            if (argv.Length > 0 && argv[0] == "--make-data")
                return DataMaker.Run(argv[1], argv[2], argv.Skip(3).ToArray());

            var mode = argv.Length > 0 ? argv[0] : "app";
            var baseDir = AppContext.BaseDirectory;
            var streaming = Path.Combine(baseDir, "StreamingAssets");
            var persistent = Path.Combine(Path.GetTempPath(), "host-persistent-" + Environment.ProcessId);
            Player.SetFolders(persistent, streaming);
            Application.logMessageReceived += (msg, stack, type) =>
            {
                if (type == LogType.Exception)
                    s_failed = true;
            };
            // assemblies loaded from bytes find each other by name, as the player's runtime does
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                var name = new AssemblyName(e.Name).Name;
                return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);
            };

            var server = new StandIn.ConfigServer(Path.Combine(baseDir, "site"));
            server.log = Console.WriteLine;
            var code = run(mode, server.url, streaming);
            server.Dispose();
            if (Directory.Exists(persistent))
                Directory.Delete(persistent, true);
            // the player quits: worker threads the game started end with it
            Environment.Exit(code);
            return code;
        }

        private static int run(string mode, string serverUrl, string streaming)
        {
            var args = new GameArguments
            {
                configURIs = new[] { serverUrl + (mode == "hot" ? "/hot.json" : "/config.json") },
                assemblies = new[] { "game", "mono" },
                readMode = mode == "web" ? AssetReadMode.WebHttp
                    : mode == "localweb" ? AssetReadMode.Local_Web : AssetReadMode.AssetBundle,
                serverMode = ServerMode.Standalone,
                forceNoNewwork = true,
                bindMethod = BindMethod.StateMachine | BindMethod.BehaveTree | BindMethod.KeyValue | BindMethod.XLua,
                entryLog = EntryLogPolicy.StepByStep | EntryLogPolicy.PRINT | EntryLogPolicy.LOGGER,
                entrance = "Assets/Res/Prelogin/Entrance.prefab",
                configData = "Assets/Res/Data/Source/Config/ConfigData.asset",
            };
            Console.WriteLine($"host: {mode}, {args.readMode}, config {args.GetConfigURL()}");

            // a web player has its code built in
            if (args.readMode == AssetReadMode.WebHttp)
                foreach (var name in args.assemblies)
                    Assembly.Load(File.ReadAllBytes($"{streaming}/asm/hotfix/{name}.bytes"));

            var root = new GameObject("GameRoot");
            Object.DontDestroyOnLoad(root);
            args.layerSetting = lay_canvases();
            args.root = root;
            var start = root.AddComponent<GameStart>();
            start.args = args;
            // the step-by-step debugger: every pause of the start is printed and passed at the next frame
            BreakStep.policy = args.entryLog;
            BreakStep.Lock(start);

            var bundles = new Bundles(streaming, serverUrl);
            var clock = Stopwatch.StartNew();
            while (!start.isDone && !s_failed && clock.Elapsed.TotalSeconds < TIMEOUT_SECONDS)
            {
                bundles.Register();
                BreakStep.nextStep = true;
                Player.RunFrame(FRAME);
                Thread.Sleep(1);
            }

            Console.WriteLine(start.isDone ? "host: start done" : "host: start failed");
            return start.isDone && !s_failed ? 0 : 1;
        }

        // Group_Scene with one layer, Group_UI with its Top layer, and the layer setting naming both
        private static LayerSetting_Dll lay_canvases()
        {
            var canvases = new[] { canvas("Group_Scene", "Layer_Scene"), canvas("Group_UI", "Top") };
            var go = new GameObject("LayerSetting");
            Object.DontDestroyOnLoad(go);
            go.AddComponent<AudioSource>();
            var setting = go.AddComponent<LayerSetting>();
            setting.canvas = canvases;
            return setting;
        }

        private static Canvas canvas(string name, string child)
        {
            var go = new GameObject(name, typeof(RectTransform));
            Object.DontDestroyOnLoad(go);
            var c = go.AddComponent<Canvas>();
            c.renderMode = RenderMode.ScreenSpaceOverlay;
            new GameObject(child, typeof(RectTransform)).transform.SetParent(go.transform, false);
            return c;
        }

        /// <summary>
        /// The engine's asset bundles. A bundle file of the data set is a blank placeholder that lists
        /// what it holds, one asset a line: its path and type. The player opens it where the code looks
        /// for it: in streaming assets, in the cache as file.hash, or on the resource site; its objects
        /// are made once their types are loaded.
        /// </summary>
        private sealed class Bundles
        {
            private readonly List<string> _pending;
            private readonly string _streaming;
            private readonly string _site;

            public Bundles(string streaming, string serverUrl)
            {
                _streaming = streaming;
                _site = serverUrl + "/win64/res";
                _pending = Directory.GetFiles(streaming, "*.ab", SearchOption.AllDirectories)
                    .Select(f => Path.GetRelativePath(streaming, f).Replace('\\', '/')).ToList();
            }

            public void Register()
            {
                for (var i = _pending.Count - 1; i >= 0; i--)
                {
                    var file = _pending[i];
                    var lines = File.ReadAllLines($"{_streaming}/{file}").Where(l => l.Trim().Length > 0).ToArray();
                    var types = lines.Select(l => find_type(l.Split(' ', StringSplitOptions.RemoveEmptyEntries)[1])).ToArray();
                    if (types.Contains(null))
                        continue;
                    var assets = lines.Select((l, k) => make(types[k], Path.GetFileNameWithoutExtension(l.Split(' ')[0]))).ToArray();
                    var hash = new FileMD5($"{_streaming}/{file}").CalcHash();
                    Player.AddAssetBundle($"{_streaming}/{file}", assets);
                    Player.AddAssetBundle($"{FileTools.persistentCachePath}/{file}.{hash}", assets);
                    Player.AddAssetBundle($"{_site}/{file}.{hash}", assets);
                    _pending.RemoveAt(i);
                }
            }

            private static Type find_type(string name)
            {
                foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    var t = a.GetType(name);
                    if (t != null)
                        return t;
                }

                return null;
            }

            private static Object make(Type type, string name)
            {
                if (type == typeof(GameObject))
                {
                    var go = new GameObject(name);
                    go.SetActive(false);
                    Object.DontDestroyOnLoad(go);
                    return go;
                }

                var o = (Object)Activator.CreateInstance(type);
                o.name = name;
                // the engine's deserializer leaves no serialized array or [Serializable] object null
                foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (f.GetValue(o) != null || f.IsNotSerialized)
                        continue;
                    if (f.FieldType.IsArray)
                        f.SetValue(o, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType.IsSerializable && !f.FieldType.IsAbstract && f.FieldType.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(o, Activator.CreateInstance(f.FieldType));
                }

                return o;
            }
        }
    }
}
