/*
 * Registers AudioClip as a UnityAsset kind tagged AssetType.Audio.
 */
using UnityEngine;

namespace pure.assetdb
{
    /// <summary>
    /// 音效或者音乐文件
    /// </summary>
    public sealed class Asset_Audio : UnityAsset<AudioClip>
    {
        public override AssetType type => AssetType.Audio;
    }
}
