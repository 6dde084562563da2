/*
 * Mesh assets from model files, registered under AssetType.Fbx.
 */
using UnityEngine;

namespace pure.assetdb
{
    /// <summary>
    /// fbx模型文件(scasset),通过.FBX拖过来 获得
    /// </summary>
    public sealed class Asset_Model : UnityAsset<Mesh>
    {
        public override AssetType type => AssetType.Fbx;
    }
}
