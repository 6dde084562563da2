using UnityEngine;

namespace pure.assetdb
{
    public abstract partial class UnityAsset<T> where T : Object
    {
        /// <summary>
        /// Load for the scene's life, as AssetUtils.Load gives by default.
        /// </summary>
        public IAssetTask<T> Load() => Load(AssetLife.SceneLife);

        /// <summary>
        /// Read for the scene's life, as AssetUtils.Read gives by default.
        /// </summary>
        public IAssetTask<T> Read() => Read(AssetLife.SceneLife);
    }
}
