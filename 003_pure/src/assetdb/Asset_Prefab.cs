/*
 * Prefab assets whose keep-alive check holds only while the loaded GameObject is in
 * GameObjectPool. For one named asset, the result of that check is also logged.
 */
using pure.utils.memory;
using UnityEngine;

namespace pure.assetdb
{
    /// <summary>
    /// 不含依赖的prefab(单个prefab或者包括很多sprite)
    /// </summary>
    public sealed class Asset_Prefab : UnityAsset<GameObject>
    {
        public override AssetType type => AssetType.Prefab;
        protected override bool shouldKeepAlive
        {
            get
            {
                var ret = nativeAsset && GameObjectPool.Contains(nativeAsset);
                if (nativeAsset && nativeAsset.name == "CommonSpace3D_0")
                {
                    Debug.Log($"{nativeAsset.name} keep : {ret}");
                }
                return ret;
            }
        }
    }
}
