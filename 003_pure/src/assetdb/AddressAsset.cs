/*
 * Base for assets stored inside a named bundle. It serializes the file path, bundle name and guid,
 * and looks up the matching Asset_Bundle record when asked. GetNativeBundle and
 * FindRelativeBundleData both go through GetBundleData, so both return nothing while that record
 * cannot be found.
 */
using System;
using System.Collections.Generic;
using pure.refactor.serialize;
using pure.utils.mathTools;
using HashCode = pure.utils.mathTools.HashCode;
using UnityEngine;

namespace pure.assetdb
{
    public abstract class AddressAsset : Asset
    {
        [AssetSerializeField] public string bundleName;
        [AssetSerializeField] public HashCode guid; //资源管理ab包和unity ab包构建时整体文本的hash值


        private Asset_Bundle _bundle;


        /// <summary>
        /// The record is cached only after the lookup returns non-null. While db is null or no
        /// bundle has this name, each call returns null and queries again.
        /// </summary>
        public Asset_Bundle GetBundleData()
        {
            if (_bundle == null && db != null) _bundle = db.SelectOne<Asset_Bundle>(AssetType.Bundle, bundleName);

            return _bundle;
        }


        protected AssetBundle GetNativeBundle()
        {
            return GetBundleData()?.nativeBundle;
        }

        public void FindRelativeBundleData(ICollection<Asset_Bundle> to)
        {
            GetBundleData()?.FindRelatedBundleData(to);
        }


        public sealed override void ReadBytes(AssetReadContext ctx)
        {
            file = ByteArrayTools.ReadString(ctx.ba, ctx.strings);
            bundleName = ByteArrayTools.ReadString(ctx.ba, ctx.strings);

            guid = ctx.ba.ReadHash();
        }

        /// <summary>
        /// Writes the type as an int ahead of file, bundleName and guid. ReadBytes does not read
        /// that int and starts at file, so the field order of the two methods has to stay matched.
        /// </summary>
        public sealed override void WriteBytes(AssetWriteContext ctx)
        {
            using (var bw = new ByteWriter())
            {
                bw.WriteInt((int)type);
                ByteArrayTools.WriteString(bw, file, ctx.stringPool);
                ByteArrayTools.WriteString(bw, bundleName, ctx.stringPool);

                bw.WriteHash(guid);

                ctx.sheet.WriteChild(bw);
            }
        }


        internal override bool GetGuid(out HashCode c)
        {
            c = guid;
            return true;
        }
    }
}
