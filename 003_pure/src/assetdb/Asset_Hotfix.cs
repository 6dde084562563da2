/*
 * A DataAsset tag for Hotfix bytes. rawfile is empty, ParseBytes and OnDestroy do nothing, and
 * Load throws NotSupportedException, so this class never fetches bytes itself.
 */
using System;
using System.Collections;

namespace pure.assetdb
{
    /// <summary>
    /// hotfix compile需要的bytes数据
    /// 通过 dll 路径[file]
    /// </summary>
    public sealed class Asset_Hotfix : DataAsset
    {
        public override AssetType type => AssetType.Hotfix;

        protected override string rawfile => "";

        protected override void ParseBytes(byte[] bytes)
        {
        }

        public override IEnumerator Load()
        {
            throw new NotSupportedException();
        }

        protected override void OnDestroy()
        {
        }
    }
}
