using System.Collections.Generic;
using pure.assetdb;

namespace game.scene
{
    /// <summary>
    /// Bundles of scenes that were unloaded; they stay in use until the purge step releases them.
    /// </summary>
    public static class SceneResidualBundles
    {
        private static readonly List<BundleCollection> s_bundles = new List<BundleCollection>();

        public static int count => s_bundles.Count;

        public static void Add(BundleCollection bundles)
        {
            if (bundles != null && !s_bundles.Contains(bundles))
            {
                s_bundles.Add(bundles);
            }
        }

        public static void Clear()
        {
            foreach (var b in s_bundles)
            {
                b.Unlock();
            }
            s_bundles.Clear();
        }
    }
}
