/*
 * Keeps every live entity in one id-keyed map under a lock, mirrored into a ticker heap that runs
 * the entities, and drives the per-frame entity pass. Update stamps the frame time into complex
 * entities, runs the heap, updates each registered physics scene, hands a navigation pass to
 * ThreadSystem, then raycasts for the entity under the mouse. For each physics scene, the
 * navigation pass gathers the entities, bullets and walls on that scene's layer and passes them to
 * UpdateAgents. Add gives each entity a ticker that routes back into Add and Remove, and Clear or
 * DisposeAll tear down every collection at once.
 */
using System.Runtime.CompilerServices;
using game.ai;
using game.ai.entity;
using game.ai.firefx;
using game.mono;
using game.mono.data;
using game.mono.mono;
using game.physic;
using game.scene;
using game.tutor;
using pure.ticker;
using pure.utils.memory;
using pure.utils.events;
using System.Collections.Generic;
using pure.utils.input;
using pure.utils.mathTools;
using pure.ui;
using pure.utils.task;
using UnityEngine;
using UnityEngine.EventSystems;
using pure.utils;
using pure.stateMachine;
using pure.stateMachine.core;
using System;
using System.Linq;
using game.ai.machine;
using game.ai.personality.message;
using XLua;
using pure.physic;

namespace game.manager
{
[LuaCallCSharp]
public static class EntityManager
    {
        /// <summary>
        /// Signature of the hooks run at the start and end of Update. Both hooks are plain fields,
        /// so assigning one replaces any earlier handler, while += chains them.
        /// </summary>
        public delegate void OnPostUpdate();
    
        public static OnPostUpdate onLateUpdate;
        public static OnPostUpdate onBeforeUpdate;
        
        [BlackList]
        public delegate void ClearAction();
    
        /// <summary>
        /// Removing before adding keeps each handler at most once, so subscribing the same delegate
        /// twice still calls it only once per clear.
        /// </summary>
        public static event ClearAction ClearCallback {
            add {
                s_clear_action -= value;
                s_clear_action += value;
            }
            remove {
                s_clear_action -= value;
            }
        }

        public static void CallClear()
        {
            s_clear_action?.Invoke();
        }
        
        private static ClearAction s_clear_action;
        
        [BlackList]public static DetectMode detectMode = DetectMode.Normal;

        /// <summary>
        /// While this is null, every TryGetOutline call returns false.
        /// </summary>
        internal static Outline[] outlines;
        
        private static readonly List<CollideWall> s_walls = new List<CollideWall>();
        /// <summary>
        /// Holds at most one entry per instance. TryGetNavigator returns the first scene whose
        /// layer matches, so a second scene on the same layer is never returned by that lookup.
        /// </summary>
        private static readonly List<IPhysicScene> s_physics = new List<IPhysicScene>();
        

        /// <summary>
        /// Add hands this to each entity, so the entity can add or remove itself through the
        /// manager.
        /// </summary>
        [BlackList] public static readonly IEntityTicker ticker = new InterTicker();
        [BlackList] public static readonly TickerHeap mainThread = new TickerHeap() {
            name = "entity_main_thread_15"
        };
        /// <summary>
        /// Runs the registered entities in Update; Add and Remove keep it in step with entityMap.
        /// </summary>
        private static readonly TickerHeap heap = new TickerHeap();
        private static readonly Dictionary<long, IEntity> entityMap=new Dictionary<long, IEntity>();
        /// <summary>
        /// Maps an npc type id to a fixed position; TryGetNpcLocation reads it only when more than
        /// one matching NPC exists.
        /// </summary>
        private static readonly Dictionary<int, Vector3> npcLocation=new Dictionary<int, Vector3>();
        private static IModelEntity s_undermouse;

        /// <summary>
        /// Setting a different entity sends Exit to the old one before Enter to the new one, then
        /// tells the listeners; assigning the same entity again sends nothing.
        /// </summary>
        public static IModelEntity entityUnderMouse
        {
            get
            {
                return s_undermouse;
            }
            set
            {
                if (s_undermouse != value)
                {
                    if (s_undermouse != null)
                    {
                        s_undermouse.mouseEvent.Invoke(TouchEventType.Out);
                    }
                    s_undermouse = value;
                    if (s_undermouse != null)
                    {
                        s_undermouse.mouseEvent.Invoke(TouchEventType.Over);
                    }
                    // Listeners hear about every change, including a change to null.
                    onUnderMouseChanged.Invoke(s_undermouse);
                }
            }
        }
        private static SimpleEvent<IModelEntity> onUnderMouseChanged = new SimpleEvent<IModelEntity>();

        /// <summary>
        /// Routes an entity's own Add and Remove requests through the static manager, so they take
        /// the same lock and keep the heap in step.
        /// </summary>
        private class InterTicker : IEntityTicker
        {
            T IEntityTicker.Remove<T>(T t)
            {
                return EntityManager.Remove(t);
            }

            T IEntityTicker.Add<T>(T t)
            {
                return EntityManager.Add(t);
            }
        }
        
        /// <summary>
        /// Returns the live value collection; the lock covers only fetching it, not the caller's
        /// enumeration.
        /// </summary>
        [BlackList]
        public static IEnumerable<IEntity> everyOne {
            get
            {
                lock (entityMap)
                {
                    return entityMap.Values;
                }
            }
        }
    
        [BlackList] public static void RegisterNav(IPhysicScene nav) {
            if (!s_physics.Contains(nav))
            {
                s_physics.Add(nav);
            }
        }
        
        [BlackList] public static void RemoveNav(IPhysicScene nav) {
            s_physics.Remove(nav);
        }

        /// <summary>
        /// Scans in registration order; nav is null when no scene has layer ly.
        /// </summary>
        [BlackList] public static bool TryGetNavigator(short ly, out IPhysicScene nav) {

            for (var i = 0; i < s_physics.Count; i++) {
                if (s_physics[i].layer == ly) {
                    nav = s_physics[i];
                    return true;
                }
            };

            nav = null;
            return false;
        }

        /// <summary>
        /// Only a new id is stored, and the ticker is set before the entity enters the heap. The
        /// argument is returned either way, so for a duplicate id the caller gets back its own
        /// object, not the stored one.
        /// </summary>
        [BlackList] public static T Add<T>(T val) where T : class, IEntity {
            lock (entityMap)
            {
                if (!entityMap.ContainsKey(val.id))
                {
                    val.ticker = ticker;
                    entityMap.Add(val.id, val);
                    heap.Add(val);
                }
            }
            return val;
        }
        /// <summary>
        /// Looks the entity up by val.id; an entity not in the map is returned with no effect.
        /// </summary>
        [BlackList] public static T Remove<T>(T val) where T : class, IEntity {
            lock (entityMap)
            {
                if (entityMap.ContainsKey(val.id))
                {
                    entityMap.Remove(val.id);
                    heap.Remove(val);
                }
            }
            return val;
        }
        [BlackList]
        public static T Remove<T>(long id) where T:class,IEntity {
            lock (entityMap)
            {
                if (entityMap.TryGetValue(id, out var ent)) {
                    entityMap.Remove(id);
                    heap.Remove(ent);
                    return (T) ent;
                }
            }
        
            return null;
        }

        internal static void SetDetectMode(int mode) {
            detectMode = (DetectMode)mode;
        }

        /// <summary>
        /// With the pointer over UI, the hover is cleared. With no usable camera (missing, or with
        /// a NaN projection matrix), the method returns and the previous hover stays. RaycastAll
        /// does not sort hits by distance, so the candidate is the first hit in array order whose
        /// collider has an IEntityRetriver parent holding an interactive entity that is not the
        /// follow target.
        /// </summary>
        private static void raycast_undermouse() {
            if (EventSystem.current) {
                if (EventSystem.current.IsPointerOverGameObject()) {
                    entityUnderMouse = null;
                    return;
                }
            }

            var ui_pos = (Vector2) Input.mousePosition;
            var cam = SceneCenter.mainCamera? SceneCenter.mainCamera : Camera.main;
            if (!cam) { return; }
            if (cam.projectionMatrix.IsNaN()) return;
            var hits = Physics.RaycastAll(cam.ScreenPointToRay(ui_pos),1000, 98304);
            IModelEntity cand = null;

            for (int i = 0; i < hits.Length; i++) {
                var m = hits[i].collider.GetComponentInParent<IEntityRetriver>()?.entity;
                if (m !=null && 
                    m!=SceneCenter.followTarget &&
                    m.interactive
                    ) {
                    cand = m;
                    break;
                }
            }

            entityUnderMouse = cand;
        }
        
        [BlackList] public static void AddListener(Action<IModelEntity> onChange)
        {
            onUnderMouseChanged.AddListener(onChange);
        }
        
        [BlackList] public static void RemoveListener(Action<IModelEntity> onChange)
        {
            onUnderMouseChanged.RemoveListener(onChange);
        }

        /// <summary>
        /// Returns null when the id is absent; a stored entity of another type makes the direct
        /// cast throw instead of returning null.
        /// </summary>
        [BlackList] public static T Find<T>(long id) where T : class, IEntity {
    
            lock (entityMap)
            {
                return entityMap.TryGetValue(id, out var ent) ? (T) ent : null;
            }

        }
        
        /// <summary>
        /// func runs while the map lock is held and the values are being enumerated; OfType skips
        /// entities that are not T.
        /// </summary>
        [BlackList] public static void Foreach<T>(System.Action<T> func) where T:IEntity {
            lock (entityMap)
            {
                foreach (var ent in entityMap.Values.OfType<T>())
                {
                    func(ent);
                }
            }
        }
        
        /// <summary>
        /// A match needs at least one shared bit in the type flags and an equal relation, and the
        /// first match in array order wins. For example, an outline whose type has Npc plus other
        /// bits matches a query for Npc alone.
        /// </summary>
        [BlackList] public static bool TryGetOutline(EntityType type, Relation relation,out Outline ol ) {

            if (outlines != null) {
                for (int i = 0; i < outlines.Length; i++) {
                    var ol0 = outlines[i];
                    if ((ol0.type & type)!=0 &&
                        ol0.relation == relation) {
                        ol = outlines[i];
                        return true;
                    }
                }
            }

            ol = default;
            return false;
        }
        
        [BlackList]
        public static void Update(double now) {
            
            if (!SceneManager.ready) { return; }
            
            onBeforeUpdate?.Invoke();
            MessageManager.Tick();
            
            lock (entityMap)
            {
                var time = new TimeVo(){
                    time = now,
                    frame = GameTicker.frameCount,
                };
                foreach (var sc in entityMap)
                {
                    if (sc.Value is IComplexEntity svo)
                    {
                        svo.time = time;
                    }
                }
            }
            
            heap.Execute(now);

            for (int i = 0; i < s_physics.Count; i++)
            {
                s_physics[i].Update();
            }
            
            ThreadSystem.Run(update_nav,now);
            
            raycast_undermouse();
            onLateUpdate?.Invoke();
        }

        /// <summary>
        /// Plain flag holder that serves both as the lock object and as the running marker.
        /// </summary>
        class once_lock
        {
            public bool locked;
        }

        private static once_lock s_lock = new once_lock();
        [BlackList]
        private static void update_nav(double now) {
            if (!SceneManager.ready) { return; }
            lock (s_lock) {
                if (s_lock.locked) return;
                s_lock.locked = true;
            }
    
            for (int i = 0; i < s_physics.Count; i++) {
                update_cpp(now,s_physics[i]);
            }
    
            lock (s_lock)
            {
                s_lock.locked = false;
            }
        }

        /// <summary>
        /// Builds three input lists for one scene: entities with their live cylinders, bullets on
        /// the layer, and registered walls on the same scene layer. It then calls UpdateAgents
        /// once. Each RecycleListVO is disposed when its using block ends, after UpdateAgents
        /// returns.
        /// </summary>
        private static void update_cpp(double now,IPhysicScene scene) {
            using (var walls_vo = default(RecycleListVO<CollideWall>))
            using (var ents_vo = default(RecycleListVO<IModelEntity>))
            using (var bullets_vo = default(RecycleListVO<IBullet>))
            {
            var walls = walls_vo.list;
            var ents  = ents_vo.list;
            var bullets=bullets_vo.list;

            // Only the gathering holds the map lock; UpdateAgents runs outside it.
            lock (entityMap)
            {
                foreach (var c in entityMap.Values) {
                    if (c is IModelEntity ent) {
                        addto_update_entities(scene,ent, ents, walls);
                    }

                    if (c is IBullet bull) {
                        addto_update_bullets(scene,bull, bullets);
                    }
                }
            }
            
            lock (s_walls) {
                for (int j = 0; j < s_walls.Count; j++) {
                    if (s_walls[j].sceneLayer == scene.layer) {
                        walls.Add(s_walls[j]);
                    }
                }
            }

            scene.UpdateAgents(now, ents, bullets, walls);
            }
        }

        private static void addto_update_entities(IPhysicScene sc,IModelEntity m, ICollection<IModelEntity> to_entities,
            ICollection<CollideWall> to_walls)
        {
            // An entity that is skipped adds neither itself nor its walls. That happens when it is
            // disposed, on another nav layer, has no physics mode, has no rvo, or is in
            // InActivate, Dead or Execute mode.
            if(m.isDisposed || m.navLayer!=sc.layer || m.physicStatus == PhysicMode.None ||
               m.rvo==null  
               || m.mode == ActionMode.InActivate 
               || m.mode == ActionMode.Dead  
               || m.mode == ActionMode.Execute)
                return;
                    
            to_entities.Add(m);
                
            var wals = m.physic?.cylinders;
            if (wals == null) {
                return;
            }

            for (int j = 0; j < wals.Count; j++) {
                var w = wals[j];
                // Unity's overloaded bool test drops cylinders whose transform is missing or
                // destroyed.
                if (w.transform) {
                    to_walls.Add(w);
                }
            }
        }
        
        private static void addto_update_bullets(IPhysicScene sc,IBullet b, ICollection<IBullet> to) {
            if (b.isDisposed || b.navLayer!=sc.layer) {
                return;
            }
                                
            to.Add(b);
        }

        /// <summary>
        /// Later calls for the same id are ignored, so the first position stays.
        /// </summary>
        [BlackList] public static void RegisterNpcLocation(int npcTypeId, Vector3 pos) {
            if (!npcLocation.ContainsKey(npcTypeId)) {
                npcLocation.Add(npcTypeId, pos);
            }
        }
        
        /// <summary>
        /// Collects every entity whose data is an Aux_Npc with this id. With none, it returns a
        /// zero position, a null target and false. With one, it returns that NPC's IAuxSidePosition
        /// position if attached, else its own position. With several, it returns the registered
        /// location or else the mean position, and picks the target at random. Example: three
        /// matches at x = 0, 3 and 6 with nothing registered give x = 3.
        /// </summary>
        [BlackList] public static bool TryGetNpcLocation(int npcTypeID, out Vector3 pos,out IModelEntity tgt) {

            using (var npcs_vo = default(RecycleListVO<IModelEntity>))
            {
            var npcs= npcs_vo.list;

            lock (entityMap)
            {
                foreach (var c in entityMap.Values) {
                    if (c is IModelEntity ent) {
                        if (ent.data is Aux_Npc npc) {
                            if (npc.npcId == npcTypeID) {
                                npcs.Add(ent);
                            }
                        }
                    }
                }
            }

            if (npcs.Count == 0) {
                pos = Vector3.zero;
                tgt = null;
                return false;
            }

            if (npcs.Count == 1) {
                var npc = npcs[0];
                pos = npc.GetAttach<IAuxSidePosition>()?.position??npc.position;
                tgt = npc;
                return true;
            }
                
            if (!npcLocation.TryGetValue(npcTypeID, out pos)) {
                pos = Vector3.zero;
                for (int i = 0; i < npcs.Count; i++) {
                    pos += npcs[i].position;
                }
                pos /= (float) npcs.Count;
            }
    
            tgt = npcs[GameTicker.systemRandom.Next(0,npcs.Count)];
            }
            return true;
        }
        
        /// <summary>
        /// Returns the first match in dictionary enumeration order, testing Aux_Npc and then
        /// IAux_NpcData on each entity. Unlike TryGetNpcLocation, it also accepts IAux_NpcData.
        /// </summary>
        public static bool TryFindNpcByTypeId(int npcTypeId,out IModelEntity npc) {
            lock (entityMap) {
                foreach (var c in entityMap.Values) {
                    if (c is IModelEntity ent) {
                        
                        if (ent.data is Aux_Npc aux_n)
                        {
                            if (aux_n.npcId == npcTypeId) { 
                                npc = ent;
                                return true;
                            }
                        }
                        
                        if (ent.data is IAux_NpcData n_dt) {
                            if (n_dt.npcId == npcTypeId) {
                                npc = ent;
                                return true;
                            }
                        }

                    }
                }
            }
            
            npc = null;
            return false;
        }
        
        /// <summary>
        /// Returns false, with entity null, both when the id is absent and when the stored entity
        /// is not an IModelEntity.
        /// </summary>
        public static bool TryFind(long instanceId, out IModelEntity entity)
        {
            lock (entityMap)
            {
                if (!entityMap.TryGetValue(instanceId, out var o))
                {
                    entity = null;
                    return false;
                }

                entity = o as IModelEntity;
                return entity != null;
            }
        }

        public static bool TryGetTeleport(IModelEntity host, out Teleport_Dll tel) {
            return Teleport_Dll.TryGetTeleportUnderPosition(host,out tel);
        }
    
        public static bool FindTeleport(IModelEntity host,int sceneId,IList<Teleport_Dll> to) {
            return Teleport_Dll.TryFind(host,sceneId,to);
        }

        /// <summary>
        /// Disposes a snapshot array so the loop does not enumerate the live map, then clears all
        /// state and finally runs the clear handlers, all under the map lock. The lock is
        /// reentrant, so Clear taking it again does not block.
        /// </summary>
        public static void DisposeAllEntities() {
            lock (entityMap) {
                var ents = entityMap.Values.ToArray();
                foreach (var o in ents) {
                    o.Dispose();
                }
                Clear();
                
                s_clear_action?.Invoke();
            }
        }

        public static string GetStatusInfo() {
            lock (entityMap) {
                return $"map:{entityMap.Count} , heap:{heap.size}";
            }
        }

        internal static void AddWall(CollideWall wall) {
            lock (s_walls)
            {
                if (!s_walls.Contains(wall))
                {
                    s_walls.Add(wall);
                }
            }
        }

        internal static void RemoveWall(CollideWall wall) {
            lock (s_walls) {
                s_walls.Remove(wall);
            }
        }

        internal static void ToArray<T>(ICollection<T> to) {
            lock (entityMap) {
                foreach (var v in entityMap) {
                    var e = v.Value;
                    if (e is T ) {
                        to.Add((T) e);
                    }
                }
            }
        }

        /// <summary>
        /// Resets the ticker jobs, heap, entity map, walls, physics scenes and hover. The hover is
        /// dropped without an Out event or a listener call, and the clear handlers are not run
        /// here.
        /// </summary>
        [BlackList]
        public static void Clear() {
            GameTicker.ClearJobs();
            heap.Clear();
            lock (entityMap) {
                entityMap.Clear();
            }
            lock (s_walls) {
                s_walls.Clear();
            }
            s_physics.Clear();
            s_undermouse = null;
        }

        /// <summary>
        /// Works like DisposeAllEntities but skips the clear handlers, and Clear runs after the
        /// lock is released.
        /// </summary>
        [BlackList]
        public static void DisposeAll() {
            lock (entityMap)
            {
                IEntity[] ents = entityMap.Values.ToArray();
                foreach (var e in ents)
                {
                    e.Dispose();
                }
            }
            Clear();
        }

    };

/// <summary>
/// Holds only an entity id. Each conversion to Entity looks it up again, giving null once the
/// entity has left the manager.
/// </summary>
public struct EntityPtr
{
    public long id;

    public static implicit operator long(EntityPtr v)
    {
        return v.id;
    }

    public static implicit operator Entity(EntityPtr v)
    {
        return EntityManager.Find<Entity>(v.id);
    }

    public static implicit operator EntityPtr(Entity v)
    {
        return new EntityPtr() { id = v.id };
    }
}
}
