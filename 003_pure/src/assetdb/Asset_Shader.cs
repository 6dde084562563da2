/*
 * Shader assets, which are always reported available whatever their load state.
 */
using UnityEngine;

namespace pure.assetdb
{
    /// <summary>
    /// 直接通过属性配置,shader完全不会写入json,所有工作在启动case里完成
    /// </summary>
    public sealed class Asset_Shader : UnityAsset<Shader>
    {
        public override AssetType type => AssetType.Shader;

        public override bool available => true;
    }
}
