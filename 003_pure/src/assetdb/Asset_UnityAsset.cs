/*
 * Registers ScriptableObject assets under the UnityAsset type through the generic base.
 */
using UnityEngine;

namespace pure.assetdb
{
    public sealed class Asset_UnityAsset : UnityAsset<ScriptableObject>
    {
        public override AssetType type => AssetType.UnityAsset;
    }
}
