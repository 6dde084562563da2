/*
 * Registers SpriteAtlas as a UnityAsset kind tagged AssetType.SpriteAtlas.
 */
using UnityEngine.U2D;

namespace pure.assetdb
{
    /// <summary>
    /// Sprite(multi),通过拖动整个png和同名文件夹.spriteatlas文件得到
    /// </summary>
    public sealed class Asset_SpriteAltas : UnityAsset<SpriteAtlas>
    {
        public override AssetType type => AssetType.SpriteAtlas;
    }
}
