using pure.assetdb;

namespace game.scene
{
    public partial class SceneEntity
    {
        private SceneLoadData _loadData;

        public SceneLoadData loadData => _loadData ??= new SceneLoadData(data.file, data.extraFile);

        /// <summary>
        /// The bundles the loaded scene holds in use (none when read from the editor's files).
        /// </summary>
        internal BundleCollection bundles { get; set; }

        /// <summary>
        /// Called once the scene is unloaded: its bundles stay in use until the purge step
        /// releases the residual bundles.
        /// </summary>
        public void RemoveBundles()
        {
            if (bundles == null) return;
            SceneResidualBundles.Add(bundles);
            bundles = null;
        }
    }
}
