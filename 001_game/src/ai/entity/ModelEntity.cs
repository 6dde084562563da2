/*
 * Drives a scene entity through one frame. It owns its per-entity collections (render, buff, hit,
 * operation and others) and keeps the world position and rotation in step with their local-space
 * copies. Each Tick clears the operation table, ticks the IO auxiliary, lets buffs override the
 * relation, and runs controllers. Unless the entity was disposed in the meantime, it then syncs
 * position into the AOI, runs the auxiliaries and flushes IO. Local space differs from world space
 * only while the nav layer maps to a dynamic navigator. In that case the local position is what
 * callers set, and the world position is recomputed from it on every tick. Disposal clears every
 * global reference that may still point at the entity.
 */
using System;
using System.Collections.Generic;
using game.ai.client;
using game.ai.firefx;
using pure.database;
using game.physic;
using pure.physic;
using game.lua;
using game.manager;
using game.mono.data;
using game.scene;
using game.ui;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.lua;
using pure.stateMachine.core;
using pure.utils;
using pure.utils.debug;
using pure.utils.input;
using pure.utils.mathTools;
using pure.utils.memory;
using pure.utils.task;
using pure.utils.events;
using UnityEngine;
using XLua;
using pure.ticker;
using pure.stateMachine;

namespace game.ai.entity
{
    /// <summary>
    /// 游戏物体抽象
    /// </summary>
    public abstract class ModelEntity : ComplexEntity, IModelEntity
    {
        public RenderCollection renderCollection { get; }
        public AnimCollection animCollection { get; }
        public ShaderCollection shaderCollection { get; }
        public BuffCollection buffCollection { get; }
        public HitCollection hitCollection { get; }
        public BoneCollection boneCollection { get; }
        public ActionCollection actionCollection { get; }
        public ThinkCollection thinkCollection { get; }
        public PropertyCollection propertyCollection { get; }
        public AttackVOCollection attackCollection { get; }
        public HitProofCollection hitProofCollection { get; }
        public AntihitCollection antiHit { get; }
        public OperationCollection operation { get; }
        public TargetCollection targets { get; set; }
        /// <summary>
        /// Backing field for io. The constructor sets it to AuxIO_None.Default, so Tick has an IO
        /// object to call before any real one is assigned.
        /// </summary>
        private IAuxIO _io;

        public AILeading aiLeader { get; set; }
        public OperateMode opMode { get; set; }
        public ActionMode mode { get; set; }
        public EntityType entityType { get; set; }
        public NpcType npcType { get; set; }
        public TerrainLayer terrain { get; set; }
        public BuffControlMode buffMode => buffCollection.mode;

        /// <summary>
        /// Swapping IO exits the previous auxiliary before storing the new one. The new one is
        /// bound with SetEntity before Enter, so it can already use this entity while entering.
        /// Assigning the current instance again does nothing.
        /// </summary>
        public IAuxIO io
        {
            get => _io;
            set
            {
                if (_io != value)
                {
                    (_io as IAuxiliary)?.Exit();
                    _io = value;
                    if (_io != null)
                    {
                        (_io as IAuxiliary)?.SetEntity(this);
                        (_io as IAuxiliary)?.Enter();
                    }
                }
            }
        }

        /// <summary>
        /// _rawRelation holds what callers assign. _relation is the effective value returned by
        /// relation: Initialize copies the raw value into it, and update_buff recomputes it every
        /// tick.
        /// </summary>
        private Relation _rawRelation;
        private Relation _relation;

        /// <summary>
        /// Writes go to the raw relation and reads return the effective one, so an assigned value
        /// is not visible until Initialize or the next Tick.
        /// </summary>
        public Relation relation
        {
            get => _relation;
            set => _rawRelation = value;
        }

        public virtual float speed { get; set; }
        public IAoiBlock aoiblock { get; set; }
        public IAoi aoi => SceneCenter.aoi;

        public PhysicStatus physicStatus { get; set; }
        public Movement movement { get; set; }
        private IAux_Data _data;
        /// <summary>
        /// Resolved lazily on first read and cached afterwards. While no IAux_Data is attached it
        /// stays null and is looked up again on every access.
        /// </summary>
        public IAux_Data data => _data ?? (_data = GetAttach<IAux_Data>());
        public NearbyData nearbyData { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 preferVelocity { get; set; }
        public float maxSpeed { get; set; }
        public int triangle { get; set; }
        public IPhysicScene navScene { get; private set; }
        /// <summary>
        /// -1 marks "no layer", so the first assignment of any real layer runs the full setter.
        /// </summary>
        private short _navlayer = -1;
        public RvoData rvo { get; set; }

        /// <summary>
        /// True only while the entity is not disposed and has attached data that reports itself
        /// active.
        /// </summary>
        public bool active => !isDisposed && data != null && data.active;

        public bool isHost => this == SceneCenter.followTarget;

        /// <summary>
        /// Position in the navigator's local space while in dynamic space. Otherwise it equals
        /// _position.
        /// </summary>
        [NonSerialized] private Vector3 _localpos;
        private Vector3 _position = Vector3.zero;

        public virtual Vector3 position => _position;
        public Vector3 localPosition => _localpos;

        public virtual float radius { get; set; }
        public float height { get; set; }
        public IMapIconGenerator mapGenerator { get; set; }
        public bool interactive { get; set; }
        public bool visible { get; set; }
        public bool focusable { get; set; }
        public bool inView { get; set; }
        public int missionSymbol { get; set; }
        /// <summary>
        /// Replaced in Initialize by a generator seeded from GetHashCode. nextRandom draws from it
        /// and returns a value in [0, 1).
        /// </summary>
        public System.Random randomSeed { get; private set; } = new System.Random();
        public float nextRandom => (float) randomSeed.NextDouble();
        private IAuxPhysic _collider;
        public IAuxPhysic physic => _collider ?? (_collider = GetAttach<IAuxPhysic>());
        [BlackList]
        public SimpleEvent<TouchEventType> mouseEvent { get; } = new SimpleEvent<TouchEventType>();

        private IModelRenderer _renderer;

        /// <summary>
        /// Resolves the renderer lazily, because a renderer may be attached after construction.
        /// </summary>
        public bool isRendering
        {
            get
            {
                ensure_renderer();
                return _renderer != null && _renderer.rendering;
            }
        }

        /// <summary>
        /// Collects change flags during the frame. MoveTo and updata_local_position add Position;
        /// update_renderer reads the flags and clears them.
        /// </summary>
        private InvalidateCache _invalidCache;

        [BlackList]
        public SceneEntity sceneControl => SceneManager.current;

        /// <summary>
        /// Only thinkCollection and hitCollection are attached as auxiliaries. The other
        /// collections are just created, some of them linked back to this entity through Set.
        /// </summary>
        protected ModelEntity()
        {
            physicStatus = (PhysicStatus) (PhysicMode.None);
            triangle = -1;
            missionSymbol = -1;
            visible = true;
            _io = AuxIO_None.Default;
            targets = new TargetCollection(this);
            renderCollection = new RenderCollection();
            animCollection = new AnimCollection();
            shaderCollection = new ShaderCollection();
            boneCollection = new BoneCollection();
            actionCollection = new ActionCollection();
            operation = new OperationCollection().Set(this);
            buffCollection = new BuffCollection().Set(this);
            hitProofCollection = new HitProofCollection().Set(this);
            attackCollection = new AttackVOCollection();
            propertyCollection = new PropertyCollection().Set(this);
            antiHit = new AntihitCollection(this);
            thinkCollection = Attach<ThinkCollection>(new ThinkCollection());
            hitCollection = Attach<HitCollection>(new HitCollection());
        }

        /// <summary>
        /// Reseeding from GetHashCode gives each entity its own random sequence. Copying the raw
        /// relation makes relation valid before the first Tick.
        /// </summary>
        public override void Initialize()
        {
            var seed = GetHashCode();
            randomSeed = new System.Random(seed);
            _relation = _rawRelation;
        }

        /// <summary>
        /// Inactive or dying targets yield None, and so does a missing IAux_Relation. If either
        /// side stands on Safe terrain, the Enemy bit is cleared. For example, Enemy plus another
        /// flag becomes just that other flag.
        /// </summary>
        public Relation GetRelationTo(IModelEntity target)
        {
            if (target == null || !target.active || target.willDispose)
                return Relation.None;
            var rel = Relation.None;
            var att = GetAttach<IAux_Relation>();
            if (att != null) rel = att.GetRalationTo(target);
            if ((this.terrain & TerrainLayer.Safe) != 0 || (target.terrain & TerrainLayer.Safe) != 0)
                rel &= ~Relation.Enemy;
            return rel;
        }

        /// <summary>
        /// Assigning a different layer looks up its navigator. For a dynamic navigator, the current
        /// world position and rotation are converted into local space. Otherwise the local copies
        /// simply mirror the world values.
        /// </summary>
        public short navLayer
        {
            get => _navlayer;
            set
            {
                if (_navlayer != value)
                {
                    _navlayer = value;
                    IPhysicScene sc;
                    navScene = EntityManager.TryGetNavigator(value, out sc) ? sc : null;
                    if (navScene != null && navScene.dynamic)
                    {
                        _usingDynamicSpace = true;
                        var l2w = navScene.worldToLocal;
                        _localpos = l2w.MultiplyPoint(_position);
                        _localrot = get_local_rotate(_rotate);
                    }
                    else
                    {
                        _usingDynamicSpace = false;
                        _localpos = _position;
                        _localrot = _rotate;
                    }
                }
            }
        }

        /// <summary>
        /// Yaw of the local rotation, in degrees.
        /// </summary>
        public float localOrient => _localrot.eulerAngles.y;

        private Quaternion _rotate;
        private Quaternion _localrot;

        /// <summary>
        /// Setting the rotation also refreshes the cached yaw and the local rotation, so rotate,
        /// orientation and localOrient stay consistent.
        /// </summary>
        public Quaternion rotate
        {
            get => _rotate;
            set
            {
                if (_rotate != value)
                {
                    _rotate = value;
                    _orientation = _rotate.eulerAngles.y;
                    _localrot = get_local_rotate(value);
                }
            }
        }

        private float _orientation;

        /// <summary>
        /// Changes smaller than 0.001 degrees are ignored. The raw value is stored, while the
        /// rotation is built from the value wrapped into [0, 360). For example, 370 is stored as
        /// 370 but rotates by 10. Values that wrap to nearly 0, such as 360, produce the identity
        /// rotation.
        /// </summary>
        public float orientation
        {
            get => _orientation;
            set
            {
                if (Mathf.Abs(_orientation - value) < 1e-3f)
                    return;
                _orientation = value;
                value = Mathf.Repeat(value, 360f);
                _rotate = Math.Abs(value) < 1e-5f ? Quaternion.identity : Quaternion.Euler(0, value, 0);
                _localrot = get_local_rotate(_rotate);
            }
        }

        private float _scale = 1f;

        /// <summary>
        /// Changes smaller than 1e-4 are ignored, so tiny jitter does not overwrite the stored
        /// scale.
        /// </summary>
        public float scale
        {
            get => _scale;
            set
            {
                if (Mathf.Abs(_scale - value) > 1e-4f)
                {
                    _scale = value;
                }
            }
        }

        public virtual void OnInitialized()
        {
            
        }

        /// <summary>
        /// The operation table is cleared before IO ticks, so only this frame's inputs stay in it.
        /// Controllers can dispose the entity, in which case rendering and auxiliaries are skipped.
        /// Disposal that was only requested happens last, after IO has been flushed.
        /// </summary>
        public override void Tick(double now)
        {
            operation.time = this.time;
            operation.Clear();
            _io.Tick(now);
            update_buff();
            base.UpdateController(now);
            if (isDisposed)
                return;
            update_renderer();
            base.UpdateAuxiliary(now);
            _io.Flush();
            if (this.willDispose)
                this.Dispose();
        }

        private void update_buff()
        {
            // Runs before the relation is read, so the override below reflects this frame's buffs.
            buffCollection.Update();
            // A buff relation other than None overrides the raw relation for this frame only.
            _relation = buffCollection.relation != Relation.None ? buffCollection.relation : _rawRelation;
        }

        /// <summary>
        /// The entity is reinserted into the AOI only when its world position changed this frame.
        /// The flags are then cleared for the next frame.
        /// </summary>
        private void update_renderer()
        {
            ensure_renderer();
            updata_local_position();
            if (_invalidCache.Contains(InvalidateType.Position))
            {
                if (aoi != null) aoi.Insert(this);
            }

            _invalidCache.Clear();
        }

        private bool _usingDynamicSpace;

        /// <summary>
        /// A dynamic navigator can move by itself, so the world position is rebuilt from the local
        /// one every tick and flagged whenever it changes.
        /// </summary>
        private void updata_local_position()
        {
            if (_usingDynamicSpace)
            {
                var l2w = navScene.localToWorld;
                var pos = l2w.MultiplyPoint(_localpos);
                if (pos != _position)
                {
                    _position = pos;
                    _invalidCache.Add(InvalidateType.Position);
                }
            }
        }

        /// <summary>
        /// Returns early when the target position equals the current one, because there is no
        /// direction to face.
        /// </summary>
        public void LookAt(Vector3 pos)
        {
            if (pos == position)
                return;
            orientation = VectorMath.CalcOrientation(pos - position);
        }

        public void LookAt(IMovable target)
        {
            LookAt(target.position);
        }

        /// <summary>
        /// Forgets the cached renderer when that renderer is detached, so ensure_renderer looks it
        /// up again later.
        /// </summary>
        public override T Detach<T>(T aux)
        {
            if (aux as IModelRenderer == _renderer)
                _renderer = null;
            return base.Detach(aux);
        }

        /// <summary>
        /// The coordinates are in local space. NaN input is logged and rejected. The Position flag
        /// is set only if the resulting world position actually changes.
        /// </summary>
        public void MoveTo(Vector3 coords)
        {
            if (coords.IsNaN())
            {
                GlobalLogger.Error($"can not set position {coords} to {this.name}");
                return;
            }

            if (_localpos != coords)
            {
                _localpos = coords;
                var w = _usingDynamicSpace ? navScene.localToWorld.MultiplyPoint(_localpos) : _localpos;
                if (w != _position)
                {
                    _position = w;
                    _invalidCache.Add(InvalidateType.Position);
                }
            }
        }

        /// <summary>
        /// Gap between the two footprints in the 2D projection: centre distance minus both radii,
        /// clamped at 0. For example, centres 5 apart with radii 1 and 1.5 give 2.5; centres 2
        /// apart give 0.
        /// </summary>
        public float DistanceTo(IMovable tgt)
        {
            if (tgt == this)
                return 0;
            var delta = (tgt.position - position).ToVec2();
            var dis = delta.magnitude;
            dis -= tgt.radius + this.radius;
            if (dis < 0) dis = 0;
            return dis;
        }

        public T GetComponentInChildren<T>()
        {
            ensure_renderer();
            if (_renderer == null) return default;
            return _renderer.GetComponentInChildren<T>();
        }

        public IList<T> GetComponentsInChildren<T>()
        {
            ensure_renderer();
            // With no renderer attached, an empty array is returned instead of null.
            if (_renderer == null) return new T[0];
            return _renderer.GetComponentsInChildren<T>();
        }

        private void call_luadispose()
        {
            if (LuaManager.inited)
                BridgeCallLua.Dispose(this);
        }

        /// <summary>
        /// The Lua side is notified only when disposing is true. Follow target, mouse hover, camera
        /// follower, AOI block and map entries are cleared in every case. The AOI block is locked
        /// while this entity is removed from it.
        /// </summary>
        private void dispose_self(bool disposing)
        {
            if (disposing)
                call_luadispose();
            if (SceneCenter.followTarget == this) SceneCenter.followTarget = null;
            if (EntityManager.entityUnderMouse == this)
                EntityManager.entityUnderMouse = null;
            if (SceneCenter.camCtrl != null)
                SceneCenter.camCtrl.RemoveFollower(this);
            if (aoiblock != null)
            {
                lock (aoiblock)
                {
                    aoiblock.Remove(this);
                }
            }

            MapManager.Remove(this);
        }

        /// <summary>
        /// The entity's own references are cleared before the base class disposes its auxiliaries.
        /// </summary>
        protected override void DoDispose(bool disposing)
        {
            dispose_self(disposing);
            base.DoDispose(disposing);
        }

        private void ensure_renderer()
        {
            if (_renderer == null)
                _renderer = GetAttach<IModelRenderer>();
        }

        /// <summary>
        /// Outside dynamic space, the world rotation is returned unchanged.
        /// </summary>
        private Quaternion get_local_rotate(Quaternion val)
        {
            if (!_usingDynamicSpace) return val;
            // The rotation is rebased into the nav scene's space as a rotation.
            return navScene.worldToLocal.rotation * val;
        }
    }
}
