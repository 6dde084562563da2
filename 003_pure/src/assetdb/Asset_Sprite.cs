/*
 * Registers Sprite as a UnityAsset kind tagged AssetType.Sprite.
 */
using UnityEngine;

namespace pure.assetdb
{
    /// <summary>
    /// Sprite...(scasset)
    /// </summary>
    public sealed class Asset_Sprite : UnityAsset<Sprite>
    {
        public override AssetType type => AssetType.Sprite;
    }
}
