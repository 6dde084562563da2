/*
 * Entity for an object that stays still in the scene: it fills the movement and physics properties
 * of IMovable but rejects MoveTo. The position is captured once at construction, from the
 * transform or from the given value, and Tick publishes it. When the transform is alive, the
 * published position differs and a navigator exists for navLayer, Tick copies the value, keeps
 * that navigator and inserts the entity into SceneCenter.aoi. After that the two positions match,
 * so later ticks do nothing. Disposal removes the entity from the map and entity managers and
 * disposes its component cache.
 */
using System;
using System.Collections.Generic;
using game.ai.entity;
using game.manager;
using game.mono.data;
using game.physic;
using pure.physic;
using pure.stateMachine.core;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;

namespace game.ui
{
    public abstract class StaticEntityBase : Entity, ISceneObject, IMovable
    {
        Vector3 _transformPosition;

        protected StaticEntityBase(Transform t) : this(t, t.position)
        {
        }

        ComponentCache _componentCache = new ComponentCache();

        protected StaticEntityBase(Transform t, Vector3 myPos)
        {
            transform           = t;
            _transformPosition  = myPos;
            missionSymbol       = -1;
        }

        public NearbyData nearbyData { get; set; }
        public Transform  transform { get; }
        /// <summary>
        /// Stays at its default until the first Tick that finds a navigator.
        /// </summary>
        public Vector3    position  { get; protected set; }

        public Vector3 localPosition
        {
            get { return position; }
        }

        public float radius { get; set; }
        public float height { get; set; }
        public float speed  { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 preferVelocity { get; set; }
        public float   maxSpeed       { get; set; }
        public int     triangle       { get; set; }
        public short   navLayer       { get; set; }

        private IPhysicScene _navScene;

        /// <summary>
        /// Filled only as the out argument of TryGetNavigator in Tick.
        /// </summary>
        public IPhysicScene navScene { get { return _navScene; } }

        public IAoiBlock aoiblock { get; set; }

        public IAoi aoi
        {
            get { return SceneCenter.aoi; }
        }

        public PhysicStatus physicStatus            { get; set; }
        public Movement     movement                { get; set; }
        public RvoData      rvo                     { get; set; }
        public int          missionSymbol           { get; set; }
        public IMapIconGenerator mapGenerator       { get; set; }
        public EntityType        entityType         { get; set; }
        

        public override void Tick(double now)
        {
            //位置更新
            if (transform && _transformPosition != position
                          && EntityManager.TryGetNavigator(navLayer, out _navScene))
            {
                position = _transformPosition;
                SceneCenter.aoi.Insert(this);
            }
        }

        public override void Initialize()
        {
        }

        public void MoveTo(Vector3 coords)
        {
            throw new System.NotSupportedException();
        }

        public float DistanceTo(IMovable tgt)
        {
            // Length of the offset after ToVec2 reduces it to two dimensions.
            return (tgt.position - position).ToVec2().magnitude;
        }

        [Obsolete]
        public T GetComponentInChildren<T>()
        {
            // Returns the default, or an empty array below, once the transform is destroyed;
            // otherwise the lookup goes through the component cache.
            if (!transform)
                return default;
            return _componentCache.Get<T>(transform.gameObject);
        }

        [Obsolete]
        public IList<T> GetComponentsInChildren<T>()
        {
            if (!transform)
                return Array.Empty<T>();
            return _componentCache.GetList<T>(transform.gameObject);
        }

        void DisposeSelf()
        {
            MapManager.Remove(this);
            EntityManager.Remove(this);
            if (_componentCache != null)
            {
                _componentCache.Dispose();
                // Nulling the cache keeps a repeated dispose from disposing it twice, while the
                // manager removals run every time.
                _componentCache = null;
            }
        }

        protected override void DoDispose(bool disposing)
        {
            // Runs its own cleanup before the base disposal.
            DisposeSelf();
            base.DoDispose(disposing);
        }
    }
}
