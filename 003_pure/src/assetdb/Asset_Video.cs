/*
 * Describes a video that is played from a path or URL rather than loaded into memory. It stores
 * the version, hash, size and storage location, resolves a playable path on demand, and reads and
 * writes its record in the catalog's binary format.
 */
using System;
using System.IO;
using pure.cpp;
using pure.refactor.serialize;
using pure.utils.fileTools;
using pure.utils.mathTools;
using HashCode = pure.utils.mathTools.HashCode;

namespace pure.assetdb
{
    public sealed class Asset_Video : Asset, IFileAsset
    {
        private string _playuri;


        public override AssetType type => AssetType.Video;
        /// <summary>
        /// Always reports available, whatever the file's state.
        /// </summary>
        public override bool available => true;


        #region IFileAsset

        [AssetSerializeField]
        public long version { get; set; }

        [AssetSerializeField]
        public long fileSize { get; set; }

        [AssetSerializeField]
        public AssetStorge storge { get; set; }

        [AssetSerializeField]
        public HashCode hashCode { get; set; }

        public string filePath => file;


        #endregion


        /// <summary>
        /// Persist storage points at the persistent-cache URL base, and any other storage at the
        /// streaming-assets URL base.
        /// </summary>
        public string fullUrl =>
            storge == AssetStorge.Persist ? $"{FileTools.wwwPersistentCachePath}/{file}" : $"{FileTools.wwwStreamingAssetsPath}/{file}";

        /// <summary>
        /// Remote http/https addresses pass through unchanged, as do editor paths under "Assets/"
        /// outside game mode. Otherwise the id drops "Assets/Res/" and is lowercased, so
        /// "Assets/Res/Movies/Intro.mp4" becomes "movies/intro.mp4". A missing entry throws.
        /// </summary>
        public static string URL(string file)
        {
            if (string.IsNullOrEmpty(file))
                return file;

            if (file.StartsWith("http:") || file.StartsWith("https:"))
                return file;

            if (!AssetUtils.isGameMode && file.StartsWith("Assets/"))
                return file;


            var id = file.Replace("Assets/Res/", "").ToLower();
            var asset = AssetDB.instance.Sheet(AssetType.Video).SelectOne<Asset_Video>(id);
            if (asset == null)
                throw new Exception(file + " lost");
            return asset.play_url();
        }


        public override void Destory()
        {
        }


        /// <summary>
        /// Non-Local storage resolves to the persistent copy named with the hash appended. Local
        /// storage uses the persistent copy if it exists, and otherwise copies it from streaming
        /// assets first. Successful results are cached; an empty result is not, so a failed copy is
        /// retried on the next call.
        /// </summary>
        private string play_url()
        {
            if (!string.IsNullOrEmpty(_playuri))
                return _playuri;

            var streamPath = FileTools.streamAssetAssetsPath;
            var persistentPath = FileTools.persistentCachePath;
            if (storge != AssetStorge.Local)
            {
                _playuri = $"{persistentPath}/{file}.{hashCode}";
                return _playuri;
            }

            var persistFile = $"{persistentPath}/{file}";
            if (File.Exists(persistFile))
            {
                _playuri = persistFile;
                return _playuri;
            }


            if (CppFileTools.CopyStreamToPersistent(streamPath, persistentPath, file))
            {
                _playuri = persistFile;
                return _playuri;
            }

            return string.Empty;
        }


        /// <summary>
        /// Reads the fields in the order WriteBytes writes them after the type int, which the
        /// catalog decoder consumes before calling this.
        /// </summary>
        public override void ReadBytes(AssetReadContext ctx)
        {
            version = ctx.ba.ReadLong();
            hashCode = ctx.ba.ReadHash();
            fileSize = ctx.ba.ReadLong();
            storge = (AssetStorge)ctx.ba.ReadInt();
            file = ByteArrayTools.ReadString(ctx.ba, ctx.strings);
        }


        public override void WriteBytes(AssetWriteContext ctx)
        {
            // The record is its own child inside the sheet block, and the file path goes into the
            // shared string pool rather than inline.
            using var writer = new ByteWriter();
            writer.WriteInt((int)type);
            writer.WriteLong(version);
            writer.WriteHash(hashCode);
            writer.WriteLong(fileSize);
            writer.WriteInt((int)storge);
            ByteArrayTools.WriteString(writer, file, ctx.stringPool);
            ctx.sheet.WriteChild(writer);
        }
    }
}
