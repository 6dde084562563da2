/*
 * Registers AnimationClip as a UnityAsset kind tagged AssetType.Animation.
 */
using UnityEngine;

namespace pure.assetdb
{
    public sealed class Asset_Animation : UnityAsset<AnimationClip>
    {
        public override AssetType type => AssetType.Animation;
    }
}
