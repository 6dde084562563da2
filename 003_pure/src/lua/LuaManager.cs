/*
 * Owns the single Lua environment: creates it with a custom loader, loads the script buffers, runs
 * the xserver and Main modules, and drives the Lua-side ticker. The startup order is Init, then
 * LoadFile, then Start; Reload tears everything down and rebuilds the environment and the buffers.
 * Every module lookup goes through a compiled require wrapper, so lookups return nothing before
 * the environment exists. Lua functions held in static fields or collected as bridges are disposed
 * before the environment itself.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using XLua;
using pure.ticker;
using pure.net;

namespace pure.lua
{
    public static class LuaManager
    {
        public static ServerMode serverMode;
        public const string EXT = ".lua";
        public static Action onLuaEvnCreate;

        public static LuaEnv luaState { get; private set; }
        public static LuaFunction levelLoaded { get; private set; }

        public static Action onPreReload;
        public static Action onPostReload;
        public static Action onRestart;

        private static LuaFunction onApplicationQuit;
        public static bool inited { get; private set; }
        private static List<LuaFunction> s_bridges = new List<LuaFunction>();
        public static ILuaRunner[] runners { private get; set; } = database.ZeroBuffer<ILuaRunner>.Buffer;

        /// <summary>
        /// A Lua chunk that returns a function calling require on its argument; it is compiled in
        /// create_env and used by try_require to load modules from C#.
        /// </summary>
        private const string REQUIRE = "\r\nlocal function a (key)\r\n    return require(key) \r\nend \r\nreturn a \r\n";
        private static LuaFunction require_call;

        private static LuaTicker s_ticker;
        /// <summary>
        /// Assigning a new ticker disposes the previous one and starts the new one; assigning the
        /// same instance does nothing.
        /// </summary>
        internal static LuaTicker ticker
        {
            get { return s_ticker; }
            set
            {
                if (s_ticker == value)
                    return;

                if (s_ticker != null)
                    s_ticker.Dispose();

                s_ticker = value;

                if(s_ticker != null)
                    s_ticker.Start();
            }
        }
        public static LuaEnv Initialize(this LuaEnv env)
        {
            add_custom_reader(env);
            return env;
        }

        /// <summary>
        /// Outside game mode, a loader reading from LuaBufferCollection is added; in game mode, the
        /// unsafe loader is set instead.
        /// </summary>
        static void add_custom_reader(LuaEnv env)
        {
            if (!assetdb.AssetUtils.isGameMode)
            {
                env.AddLoader(LuaBufferCollection.Reader);
                return;
            }

            env.unsafeLoader = LuaBufferCollection.UnSafeReader;
        }

        static void create_env()
        {
            if (StaticLuaCallbacks.logger == null)
                StaticLuaCallbacks.logger = new LuaLogger();

            luaState = new LuaEnv();
            // Subscribers run against the new environment before its loaders are installed and
            // before the require wrapper exists.
            onLuaEvnCreate?.Invoke();

            luaState.Initialize();

            // require_call must exist before any Require, TryGet or Call can succeed.
            require_call = luaState.DoString<LuaFunction>(REQUIRE, "chunk", null);
        }

        public static void Init()
        {
            if (luaState == null)
                create_env();
        }

        /// <summary>
        /// Runs the reader between two pause points; inited becomes true only after all files are
        /// read.
        /// </summary>
        public static IEnumerator LoadFile()
        {
            IEnumerator e = assetdb.BreakStep.Pause("BeforeReadFile");
            while (e.MoveNext())
                yield return null;

            LuaReader load = new LuaReader();

            e = load.Start();
            while (e.MoveNext())
                yield return null;

            inited = true;
            e = assetdb.BreakStep.Pause("AfterReadFile");
            while (e.MoveNext())
                yield return null;
        }

        private static IEnumerator call_start()
        {
            using (LuaTable lua = try_require<LuaTable>("xserver")) //不及时的释放会引发一个bug，不清楚lua的gc时机，不知道各种lua.get有没有影响
            {
                IEnumerator e = assetdb.BreakStep.Pause("call xserver");
                while (e.MoveNext())
                    yield return null;
                // The null check comes after the pause, so a missing module still waits through
                // the pause before throwing.
                if (lua == null)
                    throw new Exception("xserverBlock.lua lost");

                lua.Set("mode", (int)serverMode);
            }

            using (LuaTable lua = try_require<LuaTable>("Main"))
            {
                IEnumerator e = assetdb.BreakStep.Pause("call main");
                while (e.MoveNext())
                    yield return null;
                // Kept in static fields, so they outlive the using block that disposes the table;
                // clean_old releases them.
                levelLoaded = lua.Get<LuaFunction>("onLevelWasLoaded");
                onApplicationQuit = lua.Get<LuaFunction>("onApplicationQuit");

                using (var main = lua.Get<LuaFunction>("main"))
                    main.Action();

                // Optional; skipped when Main defines no set_pcdebug.
                var setPcDebugFun = lua.Get<LuaFunction>("set_pcdebug");
                if (setPcDebugFun != null)
                {
                    setPcDebugFun.Action(assetdb.AssetUtils.isPcDebuging);
                    setPcDebugFun.Dispose();
                }

                e = assetdb.BreakStep.Pause("after call main");
                while (e.MoveNext())
                    yield return null;
            }
        }

        /// <summary>
        /// Registers an assembly with the translator once; does nothing before the environment
        /// exists or if the assembly is already listed.
        /// </summary>
        public static void Add(Assembly a)
        {
            if (luaState == null)
                return;

            var translator = luaState.translator;
            var assemblies = translator.assemblies;
            foreach (var o in assemblies)
                if (o == a)
                    return;

            assemblies.Add(a);
        }

        //[脚本生命周期]第一个调用的，用来驱动lua的timer, event等
        public static void Tick(double now)
        {
            if (s_ticker != null)
                s_ticker.Tick(now);
        }

        //[脚本生命周期]目前用于释放lua的临时id
        public static void GC()
        {
            if (luaState != null)
                luaState.FullGc();
        }

        //[脚本生命周期]第二次调用，开始执行lua中main函数（执行脚本第一句）
        public static IEnumerator Start()
        {
            IEnumerator e = call_start();
            while (e.MoveNext())
                yield return null;

            // Runners enter only after main has run, and the ticker is created last, so GameTicker
            // must already be loadable at this point.
            foreach (var o in runners)
                o.Enter();

            ticker = new LuaTicker();
        }

        /// <summary>
        /// Disposal order matters: the ticker, the bridges and the cached functions are all
        /// released while the environment still exists, and the environment goes last.
        /// </summary>
        static void clean_old()
        {
            if (s_ticker != null)
            {
                s_ticker.Dispose();
                s_ticker = null;
            }

            foreach (var o in s_bridges)
                o.Dispose();
            s_bridges.Clear();

            levelLoaded?.Dispose();
            onApplicationQuit?.Dispose();
            require_call?.Dispose();

            levelLoaded = null;
            require_call = null;
            onApplicationQuit = null;

            if (luaState != null)
            {
                luaState.Dispose();
                luaState = null;
            }
        }

        /// <summary>
        /// Does not rerun Start, so main is not called again and the ticker stays null until Start
        /// runs. The buffers are cleared only after the new environment exists and before LoadFile
        /// refills them.
        /// </summary>
        public static IEnumerator Reload()
        {
            onPreReload?.Invoke();
            inited = false;

            clean_old();
            IEnumerator e = assetdb.BreakStep.Pause("Before create_env");
            while (e.MoveNext())
                yield return null;
            create_env();
            LuaBufferCollection.Clear();
            e = LoadFile();
            while (e.MoveNext())
                yield return null;

            inited = true;

            onPostReload?.Invoke();
        }


        /// <summary>
        /// Returns default when the environment was never created or the key is empty; a key ending
        /// in ".lua" is converted with GetLuaKey before require is called.
        /// </summary>
        static T try_require<T>(string key)
        {
            if (require_call == null)
                return default(T);

            if (string.IsNullOrEmpty(key))
                return default(T);

            if (key.EndsWith(EXT))
                key = GetLuaKey(key);

            return require_call.Func<string, T>(key);
        }

        public static T Require<T>(string key) => try_require<T>(key);

        public static bool TryGet(string key, out LuaTable lua)
        {
            lua = try_require<LuaTable>(key);
            return lua != null;
        }

        /// <summary>
        /// A missing module is silent and only a missing function is logged; the function is
        /// disposed after the call.
        /// </summary>
        public static void Call(string lua, string funcName)
        {
            if (TryGet(lua, out var tb))
            {
                var fn = tb.Get<LuaFunction>(funcName);
                if (fn != null)
                {
                    fn.Action();
                    fn.Dispose();
                }
                else
                    utils.debug.GlobalLogger.Error($"{lua}.{funcName} lost");
            }
        }

        public static void Call<T>(string lua, string funcName, T arg)
        {
            if (TryGet(lua, out var tb))
            {
                var fn = tb.Get<LuaFunction>(funcName);
                if (fn != null)
                {
                    fn.Action(arg);
                    fn.Dispose();
                }
                else
                    utils.debug.GlobalLogger.Error($"{lua}.{funcName} lost");
            }
        }

        /// <summary>
        /// Returns true whenever the module loads, even if the field is absent; value then holds
        /// whatever Get returns for it.
        /// </summary>
        public static bool TryGetValue<T>(string lua, string param, out T value)
        {
            if (string.IsNullOrEmpty(lua) || string.IsNullOrEmpty(param))
            {
                value = default(T);
                return false;
            }

            LuaTable tb;
            if (!TryGet(lua, out tb))
            {
                value = default(T);
                return false;
            }

            value = tb.Get<T>(param);
            return true;
        }

        public static string GetLuaKey(string file)
        {
            if (string.IsNullOrEmpty(file))
                return string.Empty;

            if (file.EndsWith(EXT))
                return utils.fileTools.FileTools.GetFileName(file);

            return file;
        }

        public static void GetBridge(this LuaTable tb, string name, out LuaFunction fun) => tb.GetBridge(name, out fun, s_bridges);
        /// <summary>
        /// Only functions that are found get added; the default overload collects them into
        /// s_bridges, which clean_old disposes.
        /// </summary>
        public static void GetBridge(this LuaTable tb, string name, out LuaFunction fun, ICollection<LuaFunction> to)
        {
            if (tb.TryGet(name, out fun))
                to.Add(fun);
        }

        public static LuaTable NewTable() => luaState.NewTable();

        /// <summary>
        /// Returns true only when createFunc exists and was called. Otherwise instance is the
        /// module table itself, or null for a null table, and false is returned, so false does not
        /// mean the instance is unusable.
        /// </summary>
        static bool try_create_instance(LuaTable tb, out LuaTable instance, string createFunc = "new")
        {
            if (tb == null)
            {
                instance = null;
                return false;
            }

            if (tb.TryGet(createFunc, out LuaFunction createFun))
            {
                instance = createFun.Func<LuaTable>();
                return true;
            }

            instance = tb;
            return false;
        }

        /// <summary>
        /// Casts whichever table try_create_instance chose and passes its return value through.
        /// </summary>
        static bool try_cast_intance<T>(LuaTable tb, out T instance, string createFunc = "new")
        {
            if (try_create_instance(tb, out var created, createFunc))
            {
                instance = created.Cast<T>();
                return true;
            }

            instance = tb.Cast<T>();
            return false;
        }

        /// <summary>
        /// Throws when the module cannot be loaded; otherwise the result is the same as
        /// try_create_instance.
        /// </summary>
        public static bool TryCreateInstance(string fileName, out LuaTable instance, string createFunc = "new")
        {
            var tb = try_require<LuaTable>(fileName);
            if (tb == null)
                throw new Exception(fileName + ".lua lost");

            return try_create_instance(tb, out instance, createFunc);
        }

        public static bool TryCreateInstance<T>(string fileName, out T instance, string createFunc = "new")
        {

            if (!TryGet(fileName, out var tb))
                throw new Exception(fileName + ".lua lost");

            return try_cast_intance(tb, out instance, createFunc);
        }

        public static T Cast<T>(string fileName)
        {
            if (!TryGet(fileName, out var tb))
                throw new Exception(fileName + ".lua lost");

            return tb.Cast<T>();
        }

        public static LuaFunction GetFunction(string fileName)
        {
            return Require<LuaFunction>(fileName);
        }

        /// <summary>
        /// Only invokes Lua's onApplicationQuit; the environment is not disposed here.
        /// </summary>
        public static void Dispose()
        {
            onApplicationQuit?.Action();
        }
    }
}
