/*
 * Only marks the Diagram asset type: apart from type, every member throws NotSupportedException,
 * including OnDestroy, so calling Load, ParseBytes, rawfile or OnDestroy always fails.
 */
using System;
using System.Collections;
using pure.database;
using pure.refactor.serialize;

namespace pure.assetdb
{
    /// <summary>
    /// 用于底层单元逻辑的图，给策划看的，直观表明某个维度怎么用的
    /// </summary>
    public sealed class Asset_Diagram:DataAsset
    {
        public override AssetType type => AssetType.Diagram;

        protected override string rawfile => throw new NotSupportedException();

        protected override void ParseBytes(byte[] bytes)
        {
            throw new NotSupportedException();
        }

        public override IEnumerator Load()
        {
            throw new NotSupportedException();
        }

        protected override void OnDestroy()
        {
            throw new NotSupportedException();
        }
    }
}
