/*
 * Holds two types. CollideWall is serializable per-object collision data, whose position comes
 * either from a cached value (entity hosts) or from the target's transform (GameObject hosts).
 * NaviMesh_Dll is a navigation component that builds a NavScene from stored bytes in play mode. It
 * registers that scene with EntityManager and, for layer 0, creates the shared SceneCenter.aoi
 * quadtree. It serializes only its layer and type to JSON for server-side use.
 */
using game.ai.entity;
using game.manager;
using pure.physic;
using pure.refactor;
using pure.utils.debug;
using pure.utils.json;
using System;
using UnityEngine;

namespace game.physic
{
    [Serializable]
    public class CollideWall
    {
        /// <summary>
        /// Decides where position comes from: a cached copy for Entity, the live transform for
        /// GameObject.
        /// </summary>
        public enum HostType
        {
            Entity,
            GameObject
        }
        /// <summary>
        /// NonSerialized, so after deserialization it holds its default value, Entity.
        /// </summary>
        [NonSerialized]
        public HostType type;
        private Vector3 _position;
        /// <summary>
        /// Entity hosts return the value last stored by UpdatePosition. Until that runs, the result
        /// is Vector3.zero.
        /// </summary>
        public Vector3 position
        {
            get
            {
                if (type == HostType.Entity)
                {
                    return this._position;
                }
                return this.transform.position;
            }
        }
        [EnumFlag]
        public game.mono.range.SightWork work;
        private int _id;
        public long entityId { get; set; }
        public GameObject target;
        public int triangle { get; set; }
        public int sceneLayer;
        public float weight { get; set; }
        public float radius = 1;
        public PhysicMode rvo { get; set; }
        /// <summary>
        /// Computed on first read from the target transform's instance ID and then cached. A stored
        /// 0 counts as "not yet computed", so it is looked up again on each read. This needs target
        /// to be set.
        /// </summary>
        public int componentId
        {
            get
            {
                if (this._id == 0)
                {
                    this._id = this.transform.GetInstanceID();
                }
                return this._id;
            }
        }
        /// <summary>
        /// Returns null when target is unassigned or destroyed, because of Unity's overloaded bool
        /// check.
        /// </summary>
        public Transform transform
        {
            get
            {
                if (!this.target)
                {
                    return null;
                }
                return this.target.transform;
            }
        }
        /// <summary>
        /// Copies the live transform position into the cache that Entity hosts read. It needs
        /// target to be set.
        /// </summary>
        public void UpdatePosition()
        {
            this._position = this.transform.position;
        }
    }
    public abstract class NaviMesh_Dll : NavBase, IJsonable
    {
        [HideInInspector]
        public short layer;
        [HideInInspector]
        public NavType type;
        private NavScene _scene;
        public MeshFilter source;
        public MeshCollider heightSource;
        public float maxHeight = 5;
        public float heightSample = 1;
        public Vector2Int heightSize = new Vector2Int(256, 256);
        [HideInInspector]
        public byte[] storeData = new byte[0];
        public GameObject testA;
        public GameObject testB;
        public override NavScene navScene
        {
            get
            {
                return _scene;
            }
        }

        /// <summary>
        /// Tells the JSON layer that this object's data is meant for server-side output.
        /// </summary>
        public JsonDataUsage jsonUsage
        {
            get
            {
                return JsonDataUsage.ServerSide;
            }
        }

        public override byte[] GetNavData()
        {
            return storeData;
        }

        /// <summary>
        /// Returns at once outside play mode, so editor loading never builds or registers a scene.
        /// On an error the scene stays assigned but is not registered and no AOI tree is made.
        /// </summary>
        private void make_scene()
        {
            if (!Application.isPlaying)
            {
                return;
            }
            if (this._scene == null)
            {
                this._scene = new NavScene(this);
                if (this._scene.error)
                {
                    GlobalLogger.Error(string.Format("init{0} failure", this));
                    return;
                }
            }
            EntityManager.RegisterNav(this._scene);
            if (layer == 0)
            {
                SceneCenter.aoi = new AOI_QTree(6, _scene.rect);
            }
        }

        protected void Awake()
        {
            this.make_scene();
        }
        protected void OnDestroy()
        {
            if (this._scene != null)
            {
                EntityManager.RemoveNav(this._scene);
                this._scene.Dispose();
                this._scene = null;
            }
            if (layer == 0 && SceneCenter.aoi != null)
            {
                SceneCenter.aoi.Dispose();
                SceneCenter.aoi = null;
            }
        }
        /// <summary>
        /// Only layer and type are written, both as ints. The mesh, height settings and stored
        /// bytes are not part of the JSON.
        /// </summary>
        public JsonObject ToJson(JsonDataUsage usage)
        {
            var obj = new JsonObject();
            obj["layer"] = ((int)this.layer);
            obj["type"] = ((int)this.type);
            return obj;
        }
    }
}
