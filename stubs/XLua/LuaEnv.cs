// Stands in for XLua's core: LuaEnv, one Lua 5.4 state (KeraLua) with its translator, the CS namespace,
// typeof, print routed to StaticLuaCallbacks.logger, and require served by the custom loaders.
using System;
using System.Collections.Generic;
using System.Text;
using KeraLua;

namespace XLua
{
    public class LuaException : Exception
    {
        public LuaException(string message) : base(message)
        {
        }
    }

    public class LuaEnv : IDisposable
    {
        public delegate byte[] CustomLoader(ref string filepath);

        /// <summary>Loads module name onto the stack itself: 1 when a chunk was pushed, -1 when it is not known.</summary>
        public delegate int UnsafeLoader(IntPtr L, string name);

        /// <summary>
        /// In this stub a C# function signals a Lua error by returning this marker and a message,
        /// and the BOOT wrapper turns them into error(msg). XLua's luaL_error instead raises the
        /// error at once from its native library.
        /// </summary>
        internal const string ERROR_MARK = "xlua.error_mark";
        internal const string CSFUNC_WRAP = "xlua.csfunc_wrap";

        public IntPtr L;
        // Held while C# is in this env's Lua state, so work that other threads hand to Lua (the
        // language set-up the start runs on a pooled thread) takes its turn with the frame loop.
        internal readonly System.Threading.Lock luaLock = new System.Threading.Lock();
        public ObjectTranslator translator;
        public int errorFuncRef = -1;
        public UnsafeLoader unsafeLoader;
        public bool disposed { get; private set; }

        internal KeraLua.Lua state;
        internal readonly List<CustomLoader> customLoaders = new List<CustomLoader>();
        internal int pgetRef, psetRef, helperRef;
        readonly Queue<int> refQueue = new Queue<int>();

        static readonly List<Action<LuaEnv, ObjectTranslator>> s_initers = new List<Action<LuaEnv, ObjectTranslator>>();

        /// <summary>Runs initer, with the env and its translator, for every LuaEnv created afterwards.</summary>
        public static void AddIniter(Action<LuaEnv, ObjectTranslator> initer)
        {
            lock (s_initers)
                s_initers.Add(initer);
        }

        // Lua side of every C# function: the function's results pass through unless they start with
        // the error mark, in which case the message after it is raised as a Lua error.
        const string BOOT = @"
local E = setmetatable({}, { __name = 'xlua.error' })
local select, error, rawequal = select, error, rawequal
local function chk(...)
    if rawequal((...), E) then error((select(2, ...)), 0) end
    return ...
end
return E, function(f) return function(...) return chk(f(...)) end end
";

        const string HELPERS = @"
local import_type, obj_get, obj_set, cls_get, cls_set, obj_gc, searcher, log = ...
local rawget, rawset, setmetatable, type, select, tostring = rawget, rawset, setmetatable, type, select, tostring
local concat = table.concat

local ns_mt = {}
ns_mt.__index = function(t, k)
    if type(k) ~= 'string' then return nil end
    local path = rawget(t, '.fqn')
    local name = path and (path .. '.' .. k) or k
    local cls = import_type(name)
    if cls ~= nil then return cls end
    local ns = setmetatable({ ['.fqn'] = name }, ns_mt)
    rawset(t, k, ns)
    return ns
end
CS = setmetatable({}, ns_mt)

typeof = function(t) return t.UnderlyingSystemType end

print = function(...)
    local n = select('#', ...)
    local parts = {}
    for i = 1, n do parts[i] = tostring((select(i, ...))) end
    log(concat(parts, '\t'))
end

table.insert(package.searchers, 2, searcher)

local H = {}

function H.set_class(path, cls)
    local t = CS
    local parts = {}
    for p in string.gmatch(path, '[^%.]+') do parts[#parts + 1] = p end
    for i = 1, #parts - 1 do
        local n = rawget(t, parts[i])
        if n == nil then
            n = setmetatable({ ['.fqn'] = concat(parts, '.', 1, i) }, ns_mt)
            rawset(t, parts[i], n)
        end
        t = n
    end
    rawset(t, parts[#parts], cls)
end

function H.obj_meta(meta, methods, getters, setters)
    rawset(meta, '__index', function(o, k)
        local m = methods[k]
        if m ~= nil then return m end
        local g = getters[k]
        if g ~= nil then return g(o) end
        local v, cache = obj_get(o, k)
        if cache then rawset(methods, k, v) end
        return v
    end)
    rawset(meta, '__newindex', function(o, k, v)
        local s = setters[k]
        if s ~= nil then s(o, v) return end
        obj_set(o, k, v)
    end)
    if rawget(meta, '__gc') == nil then rawset(meta, '__gc', obj_gc) end
end

function H.cls_meta(cls, meta, getters, setters, t)
    rawset(meta, '__index', function(c, k)
        local g = getters[k]
        if g ~= nil then return g() end
        local v, cache = cls_get(t, k)
        if cache then rawset(c, k, v) end
        return v
    end)
    rawset(meta, '__newindex', function(c, k, v)
        local s = setters[k]
        if s ~= nil then s(v) return end
        cls_set(t, k, v)
    end)
    rawset(cls, 'UnderlyingSystemType', t)
    setmetatable(cls, meta)
end

H.pget = function(t, k) return t[k] end
H.pset = function(t, k, v) t[k] = v end
H.errfunc = function(e)
    if type(e) == 'string' then return debug.traceback(e, 2) end
    return e
end
H.require = function(...) return require(...) end
return H
";

        public LuaEnv()
        {
            state = new KeraLua.Lua(true);
            state.Encoding = Encoding.UTF8;
            L = state.Handle;

            if (state.LoadString(BOOT, "xlua.boot") != LuaStatus.OK || state.PCall(0, 2, 0) != LuaStatus.OK)
                throw new LuaException("xlua boot: " + state.ToString(-1, false));
            state.SetField((int)LuaRegistry.Index, CSFUNC_WRAP);
            state.SetField((int)LuaRegistry.Index, ERROR_MARK);

            translator = ObjectTranslatorPool.Instance.Create(this, L);

            if (state.LoadString(HELPERS, "xlua.helpers") != LuaStatus.OK)
                throw new LuaException("xlua helpers: " + state.ToString(-1, false));
            CSFunctions.Push(L, ObjectTranslator.ImportType);
            CSFunctions.Push(L, ObjectTranslator.ObjIndex);
            CSFunctions.Push(L, ObjectTranslator.ObjNewIndex);
            CSFunctions.Push(L, ObjectTranslator.ClsIndex);
            CSFunctions.Push(L, ObjectTranslator.ClsNewIndex);
            CSFunctions.Push(L, ObjectTranslator.ObjGc);
            CSFunctions.Push(L, Searcher);
            CSFunctions.Push(L, StaticLuaCallbacks.Print);
            if (state.PCall(8, 1, 0) != LuaStatus.OK)
                throw new LuaException("xlua helpers: " + state.ToString(-1, false));
            state.PushCopy(-1);
            helperRef = state.Ref(LuaRegistry.Index);
            pgetRef = helper_ref("pget");
            psetRef = helper_ref("pset");
            errorFuncRef = helper_ref("errfunc");
            state.Pop(1);


            Action<LuaEnv, ObjectTranslator>[] initers;
            lock (s_initers)
                initers = s_initers.ToArray();
            foreach (var initer in initers)
                initer(this, translator);
        }

        int helper_ref(string name)
        {
            state.GetField(-1, name);
            return state.Ref(LuaRegistry.Index);
        }

        /// <summary>
        /// Each read of Global takes a new registry reference to the globals table and wraps it in
        /// a new LuaTable. XLua returns one LuaTable that is cached when the env is built.
        /// </summary>
        public LuaTable Global
        {
            get
            {
                state.RawGetInteger(LuaRegistry.Index, (long)LuaRegistryIndex.Globals);
                return new LuaTable(state.Ref(LuaRegistry.Index), this);
            }
        }

        public LuaTable NewTable()
        {
            state.NewTable();
            return new LuaTable(state.Ref(LuaRegistry.Index), this);
        }

        public void AddLoader(CustomLoader loader)
        {
            customLoaders.Add(loader);
        }

        /// <summary>Raises the error object left on top of the stack as a LuaException, after restoring oldTop.</summary>
        public void ThrowExceptionFromError(int oldTop)
        {
            object err = translator.GetObject(L, -1, typeof(object));
            state.SetTop(oldTop);
            if (err is Exception e)
                throw e;
            throw new LuaException(err == null ? "unknown lua error" : err.ToString());
        }

        int load_chunk(string chunk, string chunkName, LuaTable env)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(chunk);
            if (state.LoadBuffer(bytes, chunkName ?? "chunk") != LuaStatus.OK)
                return 1;
            if (env != null)
            {
                env.push(L);
                state.SetUpValue(-2, 1);
            }
            return 0;
        }

        /// <summary>Runs chunk (optionally with env as its _ENV) and returns its results.</summary>
        public object[] DoString(string chunk, string chunkName = "chunk", LuaTable env = null)
        {
            using var _ = luaLock.EnterScope();
            int oldTop = state.GetTop();
            int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
            if (load_chunk(chunk, chunkName, env) != 0 || state.PCall(0, -1, errFunc) != LuaStatus.OK)
                ThrowExceptionFromError(oldTop);
            object[] ret = translator.PopValues(L, errFunc);
            state.SetTop(oldTop);
            return ret;
        }

        /// <summary>Runs chunk and returns its first result as T.</summary>
        public T DoString<T>(string chunk, string chunkName = "chunk", LuaTable env = null)
        {
            using var _ = luaLock.EnterScope();
            int oldTop = state.GetTop();
            int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
            if (load_chunk(chunk, chunkName, env) != 0 || state.PCall(0, 1, errFunc) != LuaStatus.OK)
                ThrowExceptionFromError(oldTop);
            try
            {
                translator.Get(L, -1, out T ret);
                return ret;
            }
            finally
            {
                state.SetTop(oldTop);
            }
        }

        /// <summary>Requires module through a chunk named chunkName (run with env when given) and returns it as T.</summary>
        public T Require<T>(string module, string chunkName = "chunk", LuaTable env = null)
        {
            using var _ = luaLock.EnterScope();
            int oldTop = state.GetTop();
            int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
            if (load_chunk("return require(...)", chunkName, env) != 0)
                ThrowExceptionFromError(oldTop);
            state.PushString(module);
            if (state.PCall(1, 1, errFunc) != LuaStatus.OK)
                ThrowExceptionFromError(oldTop);
            try
            {
                translator.Get(L, -1, out T ret);
                return ret;
            }
            finally
            {
                state.SetTop(oldTop);
            }
        }

        // package.searchers entry: the unsafe loader first, then the custom loaders in order.
        static int Searcher(IntPtr L)
        {
            var env = ObjectTranslatorPool.Instance.Find(L).luaEnv;
            var l = LuaDLL.Lua.S(L);
            string name = l.ToString(1, false);
            if (env.unsafeLoader != null)
            {
                int ret = env.unsafeLoader(L, name);
                if (ret != -1)
                    return ret;
            }
            foreach (var loader in env.customLoaders)
            {
                string path = name;
                byte[] bytes = loader(ref path);
                if (bytes == null)
                    continue;
                if (l.LoadBuffer(bytes, "@" + path) != LuaStatus.OK)
                    return LuaDLL.Lua.luaL_error(L, "error loading module " + name + " from CustomLoader, " + l.ToString(-1, false));
                l.PushString(path);
                return 2;
            }
            l.PushString("\n\tno such file '" + name + "' in CustomLoaders!");
            return 1;
        }

        internal void equeueGCAction(int reference)
        {
            lock (refQueue)
                refQueue.Enqueue(reference);
        }

        /// <summary>Releases the references of Lua objects collected on the C# side and steps the Lua collector.</summary>
        public void Tick()
        {
            using var _ = luaLock.EnterScope();
            if (disposed)
                return;
            lock (refQueue)
            {
                while (refQueue.Count > 0)
                    state.Unref(LuaRegistry.Index, refQueue.Dequeue());
            }
            // Stepping the Lua collector on every Tick is an addition of this stub. XLua's Tick
            // releases the queued references but does not step the collector.
            state.GarbageCollector(LuaGC.Step, 0);
        }

        public void FullGc()
        {
            if (disposed)
                return;
            Tick();
            state.GarbageCollector(LuaGC.Collect, 0);
        }

        /// <summary>
        /// This Dispose closes the state even while C# delegates bound to Lua functions are still
        /// alive. XLua's Dispose throws InvalidOperationException in that case.
        /// </summary>
        public void Dispose()
        {
            using var _ = luaLock.EnterScope();
            if (disposed)
                return;
            Tick();
            state.Close();
            ObjectTranslatorPool.Instance.Remove(L);
            disposed = true;
        }
    }
}
