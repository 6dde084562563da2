/*
 * Registers Texture as a UnityAsset kind tagged AssetType.Texture.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace pure.assetdb
{
    /// <summary>
    /// Texture贴图(multi),一般由Sprite,RenderTexture提供
    /// </summary>
    public sealed class Asset_Texture : UnityAsset<Texture>
    {
        public override AssetType type => AssetType.Texture;
    }
}
