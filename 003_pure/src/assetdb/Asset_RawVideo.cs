using UnityEngine.Video;

namespace pure.assetdb
{
    /// <summary>
    /// 视频对象(multi),通过 加载 .mp4 获得
    /// </summary>
    public sealed class Asset_RawVideo : UnityAsset<VideoClip>
    {
        /// <summary>
        /// Video clip entry loaded through UnityAsset.
        /// </summary>
        public override AssetType type => AssetType.RawVideo;
    }
}
