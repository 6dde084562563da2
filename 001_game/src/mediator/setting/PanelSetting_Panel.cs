/*
 * Describes one panel for PanelManager, which may overwrite prefab for the desktop profile and
 * builds a fresh copy per open when mediatorType is Temporary.
 */
using game.mediator.enums;
using game.scene;
using pure.assetdb;
using pure.database.tree;

namespace game.mediator.setting
{
    [Tree("panel:cell")]
    public class PanelSetting_Panel : PanelTreeCore
    {
        public string mediatorName;

        public MediatorType mediatorType;

        public PanelAutomatic automatic;

        public string layer;

        public SceneType sceneType;
        public AssetLife lifeMode;
        public bool      extraPrefab;
        public string    prefab;

        public bool loadInstant;
        public bool prefabIsRoot;
        public bool disableOnDebuging;

        /// <summary>
        /// True unless the type is Child or the parent node is a child container.
        /// </summary>
        public bool isMain
        {
            get { return mediatorType != MediatorType.Child && !(parent is PanelSetting_Container); }
        }
    }
}
