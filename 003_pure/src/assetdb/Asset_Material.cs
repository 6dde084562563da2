/*
 * Registers Material as a UnityAsset kind tagged AssetType.Material.
 */
using UnityEngine;

namespace pure.assetdb
{
    /// <summary>
    /// Material材质文件(scasset),shader需要的信息
    /// </summary>
    public sealed class Asset_Material : UnityAsset<Material>
    {
        public override AssetType type => AssetType.Material;
    }
}
