/*
 * Routes log messages and panels from Lua and C# into numbered display pools that pace how UI
 * units appear. LogManager holds the static registry of pools. When a UI root exists, it creates a
 * timed pool or a one-at-a-time pool the first time an unknown id is used. Log and Panel calls are
 * dropped while ready is false. Each pool queues LogUnit objects and starts them according to its
 * interval. Each Tick advances the running units through MoveNext until they report completion,
 * and an entity clear empties every pool through the callback hooked in the static constructor.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using game.mediator;
using pure.database;
using pure.lua;
using pure.ticker;
using pure.utils.debug;
using UnityEngine;
using XLua;

namespace game.ui
{
    [LuaCallCSharp]
    [LuaNameSpace]
    public static class LogManager
    {
        /// <summary>
        /// Skin used by Log when the caller passes a null or empty prefab name.
        /// </summary>
        private const string DEFAULT_SKIN="LogItem_Normal_0";
        private const string ERROR_SKIN="LogItem_Error_0";
        /// <summary>
        /// Gate checked by Log and Panel: while false both return without queuing anything, though
        /// RemovePanel still runs.
        /// </summary>
        [BlackList]
        public static bool ready = true;
        /// <summary>
        /// Searched linearly by id; because RegisterPool rejects duplicate ids, get_pool can match
        /// at most one entry.
        /// </summary>
        private static readonly List<LogPool> pools=new List<LogPool>();
        static LogManager()
        {
            // Removing before adding keeps this constructor from subscribing Clear twice to the
            // same callback.
            manager.EntityManager.ClearCallback -= Clear;
            manager.EntityManager.ClearCallback += Clear;
        }
        [BlackList]
        public static void RegisterPool(LogPool pool)
        {
            // A duplicate id throws rather than replacing the existing pool, so a scene pool and a
            // lazily created pool with the same id cannot both exist; whichever registers second
            // fails.
            for (var i = 0; i < pools.Count; i++)
            {
                if (pools[i].id==pool.id)
                {
                    throw new Exception($"pool {pool.id} already exsit ");
                }
            }
            pools.Add(pool);
        }

        /// <summary>
        /// Drops the pools without calling Clear on them, so units already running are no longer
        /// ticked or stopped from here.
        /// </summary>
        public static void ClearPool()
        {
            pools.Clear();
        }

        [BlackList]
        internal static void UnregisterPool(LogPool pool)
        {
            pools.Remove(pool);
        }
        
        /// <summary>
        /// Returns null for an unknown id; Log and Panel then create a pool, while RemovePanel does
        /// nothing.
        /// </summary>
        private static LogPool get_pool(int id)
        {
            for (var i = 0; i < pools.Count; i++)
            {
                var pool = pools[i];
                if (pool.id==id)
                {
                    return pool;
                }
            }
            return null;
        }

        [BlackList]
        public static void Tick(double now)
        {
            // Units only advance when this is called with the current time; pools do not tick
            // themselves.
            for (var i = 0; i < pools.Count; i++)
            {
                pools[i].OnTick(now);
            }
        }

        [BlackList]
        public static void Clear()
        {
            for (var i = 0; i < pools.Count; i++)
            {
                pools[i].Clear();
            }
        }
        
        [LuaNameSpace]
        public static void SetReady(bool val)
        {
            ready=val;
        }

        [LuaNameSpace]
        public static bool GetReady()
        {
            return ready;
        }
        [LuaNameSpace]
        public static float GetFps()
        {
            return GameTicker.averageFps;
        }
        
        /// <summary>
        /// Writes only to the Unity console and never reaches a pool.
        /// </summary>
        [LuaNameSpace]
        public static void Warn(string content,object obj)
        {
            Debug.LogWarning($"Log Warning: {content}, ref = {obj}");
        }

        [LuaNameSpace]
        public static void Error(string content,object obj)
        {
            // Errors always go to pool 0 with the error skin, so pool 0 becomes a timed pool on
            // the first error if no scene pool claimed that id.
            Log(0,content,ERROR_SKIN,obj);
        }
        
        [LuaNameSpace]
        public static void Log(int pool,[CanBeNull]object content,string prefab,object reference)
        {
            if (!ready)
            {
                return;
            }
            var p = get_pool(pool);
            // With an unknown id and no UI root, the message falls back to a text log line. With a
            // root, a timed pool is created there that starts at most one unit every 0.5 seconds,
            // with capacity 30.
            if (p == null)
            {
                if (!CanvasManager.uiRoot)
                {
                    debug_print(content?.ToString(),pool);
                    return;
                }
                p = new LogPool_Time(pool,CanvasManager.uiRoot,0.5f,30);
                RegisterPool(p);
            }
            if (string.IsNullOrEmpty(prefab))
            {
                prefab = DEFAULT_SKIN;
            }
            // Each call wraps the message in a new unit bound to its pool; the pool decides when
            // the unit starts.
            var u = new Log_Word(){content = content, reference = reference,pool = p,prefab = prefab};
            p.Add(u); 
        }

        [LuaNameSpace]
        public static void Panel(int pool, [CanBeNull]string panel,[CanBeNull]object reference)
        {
            if (!ready)
            {
                return;
            }
            var p = get_pool(pool);
            if (p == null)
            {
                if (!CanvasManager.uiRoot)
                {
                    return;
                }
                // Panels default to a one-at-a-time pool with zero interval, so the next panel can
                // start in the same tick that the previous one finishes.
                p = new LogPool_One(pool,CanvasManager.uiRoot,0f,30);
                RegisterPool(p);
            }

            var u = new Log_Panel(panel,reference){pool = p};
                p.Add(u); 
        }

        [LuaNameSpace]
        public static void RemovePanel(int pool, [CanBeNull]string panel,[CanBeNull]object reference)
        {
            var p = get_pool(pool);
            // Not gated by ready, so queued panels can still be removed while logging is off.
            p?.RemovePanel(panel,reference);
        }

        private static void debug_print(string content,int pool)
        {
            GlobalLogger.Log($"log pool[{pool}] not found , content = {content}");
        }
        
    }

    public abstract class LogPool
    {
        /// <summary>
        /// Needs a Canvas among root's parents, since canvas.worldCamera is read immediately; a max
        /// of zero or less becomes 100.
        /// </summary>
        protected LogPool(int key,RectTransform root,float inter,int max)
        {
            transform = root;
            id = key;
            canvas = root.GetComponentInParent<Canvas>();
            camera = canvas.worldCamera;
            max = max <= 0 ? 100 : max;
            units = new RepeatQueue<LogUnit>(max);
            interval = inter;
        }
        public int id { get;}
        public RectTransform transform { get;}
        public Canvas canvas { get; }
        public Camera camera { get; }
        /// <summary>
        /// Pending units in arrival order; subclasses take them from the front with Dequeue.
        /// </summary>
        protected RepeatQueue<LogUnit> units { get; }
        /// <summary>
        /// Time of the last start or finish, depending on the subclass; Clear resets it to 0 so the
        /// next unit may start at once.
        /// </summary>
        protected double prevtime { get; set; }  
        protected float interval { get; }
      
        public abstract void Add(LogUnit u);

        public void RemovePanel(string panel, object arg)
        {
            // Only queued panels that match panel and arg are removed; a panel that has already
            // started is no longer in the queue and keeps running.
            units.Remove((Log_Panel o) => o.Equals(panel,arg)); 
        }

        internal abstract void OnTick(double now);
        internal abstract void Clear();
    }

    public class LogPool_One : LogPool
    {
        /// <summary>
        /// The single running unit, or null when the pool is idle.
        /// </summary>
        private LogUnit _current;
        public LogPool_One(int key, RectTransform root, float interval, int max) : base(key, root, interval, max)
        {
          
        }

        public override void Add(LogUnit u)
        {
            units.Enqueue(u);
            // Ticking right away lets an idle pool start the unit without waiting for the next
            // frame; it also advances any running unit one extra step.
            OnTick(SystemTime.GetTime());
        }

        internal override void OnTick(double now)
        {
            // When the current unit finishes, its finish time becomes prevtime, so the gap is
            // measured from its end. Example: interval 0.5 and a finish at 10.0 mean the next unit
            // starts on the first tick at 10.5 or later.
            if (_current!=null)
            {
                if (!_current.MoveNext())
                {
                    _current = null;
                    prevtime = now;
                } 
            }

            if (_current==null)
            {
                // Checked after the finish step, so with a zero interval the next unit starts in
                // the same call.
                if (now-prevtime>=interval && units.Count > 0)
                {
                    _current = units.Dequeue();
                    _current.Start(); 
                } 
            }
        }

        internal override void Clear()
        {
            units.Clear();
            // Only the running unit needs Stop; queued units were never started.
            if (_current!=null)
            {
                _current.Stop();
                _current = null;  
            }

            prevtime = 0;
        }
    }
    
    public class LogPool_Time : LogPool
    {
        /// <summary>
        /// Started units that have not finished yet; several can run at once.
        /// </summary>
        private readonly List<LogUnit> _running=new List<LogUnit>();
        public LogPool_Time(int key, RectTransform root, float interval, int max) : base(key, root, interval, max)
        {

        }
        public override void Add(LogUnit u)
        {
            // Only queued units are compared, so a duplicate of a unit that has already started is
            // accepted.
            foreach (var lu in units)
            {
                if (lu.SameTo(u))
                {
                    return;
                }
            }
            units.Enqueue(u);
            OnTick(SystemTime.GetTime());
        }

        internal override void OnTick(double now)
        {
            if (units.Count==0 && _running.Count==0)
            {
                return;
            }
            // At most one unit starts per tick, and only once strictly more than interval has
            // passed since the previous start. Example: with interval 0.5 and a start at 2.0, a
            // tick at 2.5 starts nothing and one at 2.51 does.
            if (now-prevtime > interval)
            {
                prevtime = now;
                if (units.Count > 0)
                {
                    var u = units.Dequeue();
                    _running.Add(u);
                    u.Start();   
                }
            }

            // Iterating backwards lets RemoveAt drop finished units without skipping the next one;
            // a unit started in this tick also gets its first MoveNext here.
            for (int i = _running.Count-1; i >= 0 ; i--)
            {
                if (!_running[i].MoveNext())
                {
                    _running.RemoveAt(i);
                }
            }
        }

        internal override void Clear()
        {
            units.Clear();
            prevtime = 0;
            // Running units are stopped before the list is emptied; queued ones were never
            // started.
            for (int i = _running.Count-1; i >= 0 ; i--)
            {
                _running[i].Stop();
            }

            _running.Clear();
        }
    }

    /// <summary>
    /// Scene-side pool definition, registered on its first enable and removed on destroy; enabling
    /// throws when another pool with the same id is already registered.
    /// </summary>
    public abstract class LogSetting_Dll : MonoBehaviour
    {
        public enum Mode
        {
            ByTime,
            OnByOne
        }

        /// <summary>
        /// Must not match an id that LogManager already created lazily, or registration throws.
        /// </summary>
        public int id;
        public Mode mode;
        /// <summary>
        /// Seconds between starts in ByTime mode, or between one unit finishing and the next
        /// starting in OnByOne mode.
        /// </summary>
        public float interval=0.5f;
        /// <summary>
        /// Queue capacity handed to the pool.
        /// </summary>
        [Range(1,50)]
        public int max=1;
        private LogPool _pool;
        protected void OnEnable()
        {
            // Re-enabling after a disable does not register again, because the pool is kept until
            // OnDestroy.
            if (_pool != null) return;
            if (mode==Mode.ByTime)
            {
                _pool = new LogPool_Time(id, GetComponent<RectTransform>(), interval, max);
            }
            else
            {
                _pool = new LogPool_One(id, GetComponent<RectTransform>(), interval, max);
            }
            LogManager.RegisterPool(_pool);
        }

        protected void OnDestroy()
        {
            if (_pool != null)
            {
                // Running units are stopped before unregistering, so nothing is left running under
                // the destroyed root.
                _pool.Clear();
                LogManager.UnregisterPool(_pool);
                _pool = null;
            }
        }
    }

    public abstract class LogUnit
    {
        /// <summary>
        /// Set to the pool that the unit was created for.
        /// </summary>
        internal LogPool pool { set; get; }
        internal abstract void Start();
        internal abstract void Stop();
        /// <summary>
        /// LogPool_Time uses this to skip a unit equal to one still queued.
        /// </summary>
        internal abstract bool SameTo(LogUnit rhs);
        /// <summary>
        /// Called once per tick; returning false marks the unit finished and the pool drops it.
        /// </summary>
        internal abstract bool MoveNext();
    }
}
