/*
 * Builds a TileScene from this component in Awake and registers it with EntityManager, so tile
 * navigation exists only while the GameObject is alive. OnDestroy unregisters the scene, disposes
 * it and clears the reference.
 */
using game.ai.entity;
using game.manager;
using pure.utils.debug;
using UnityEngine;

namespace game.physic
{
    public abstract class NavTile_Dll : MonoBehaviour
    {
        public const int VERSION = 1;
        public const uint MAGIC = 0xFABCCBAF;
        public byte[] storeData = new byte[0];
        public short layer;
        public TileScene tileScene { get; private set; }
        /// <summary>
        /// The scene is created only once; if its error flag is set, the failure is logged and
        /// registration is skipped. The failed scene stays assigned, so OnDestroy still calls
        /// RemoveNav and Dispose on it.
        /// </summary>
        protected void Awake()
        {
            if (tileScene == null)
            {
                tileScene = new TileScene(this);
                if (tileScene.error)
                {
                    GlobalLogger.Error(string.Format("init{0} failure", this));
                    return;
                }
            }
            EntityManager.RegisterNav(tileScene);
        }
        protected void OnDestroy()
        {
            if (this.tileScene != null)
            {
                EntityManager.RemoveNav(tileScene);
                this.tileScene.Dispose();
                this.tileScene = null;
            }
        }
    }
}
