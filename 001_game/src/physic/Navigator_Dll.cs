/*
 * Navigation component that builds a NavScene from its own stored bytes when it wakes and
 * registers that scene with EntityManager. The layer-0 instance also creates the shared
 * SceneCenter.aoi quadtree over the scene's rect. On destroy it unregisters and disposes the
 * scene, and layer 0 tears the quadtree down again. Awake and OnDestroy are the only entry points,
 * so the scene's lifetime matches the component's.
 */
using game.ai.entity;
using game.manager;
using pure.utils.debug;
using UnityEngine;

namespace game.physic
{
    public abstract class Navigator_Dll : NavBase
    {
        [HideInInspector]
        public short layer;
        [HideInInspector]
        public NavType type;
        [HideInInspector]
        public byte[] storeData = new byte[0];
        private NavScene _scene;
        public override NavScene navScene
        {
            get
            {
                return _scene;
            }
        }

        public override byte[] GetNavData()
        {
            return storeData;
        }

        /// <summary>
        /// If construction sets the error flag, the method returns before registering and before
        /// creating the AOI tree. Any earlier SceneCenter.aoi is replaced without being disposed
        /// here.
        /// </summary>
        private void make_scene()
        {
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

        /// <summary>
        /// Destroys the collider's shared mesh and disables the collider before the scene is built.
        /// Only the navigation data drives collision after this.
        /// </summary>
        protected void Awake()
        {
            var c = GetComponent<MeshCollider>();
            if (c && c.sharedMesh)
            {
                DestroyImmediate(c.sharedMesh);
            }
            if (c)
            {
                c.enabled = false;
            }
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
            // Only layer 0 owns SceneCenter.aoi. Other layers leave it alone even when they are
            // destroyed.
            if (layer == 0 && SceneCenter.aoi != null)
            {
                SceneCenter.aoi.Dispose();
                SceneCenter.aoi = null;
            }
        }
    }
}
