/*
 * Registers Font as a UnityAsset kind tagged AssetType.Font.
 */
using UnityEngine;

namespace pure.assetdb
{
    public sealed class Asset_Font : UnityAsset<Font>
    {
        public override AssetType type => AssetType.Font;
    }
}
