/*
 * Registers Animator as a UnityAsset kind tagged AssetType.Animator.
 */
using UnityEngine;

namespace pure.assetdb
{
    public sealed class Asset_Animator : UnityAsset<Animator>
    {
        public override AssetType type => AssetType.Animator;
    }
}
