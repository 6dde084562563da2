/*
 * Base for assets backed by a data file whose bytes a subclass parses. The header fields (version,
 * content hash, size, storage kind and file path) are written by WriteBytes and restored by
 * ReadBytes in the same order, and subclasses add their own fields through WriteExtra and
 * ReadExtra. Read fetches the file from package or persistent storage through the native file
 * tools and hands the bytes to ParseBytes. The isDone and error flags track the outcome, and
 * Destory clears them.
 */
using System;
using System.Collections;
using Microsoft.Win32.SafeHandles;
using pure.cpp;
using pure.lua;
using pure.refactor;
using pure.refactor.serialize;
using pure.utils.debug;
using pure.utils.fileTools;
using pure.utils.mathTools;
using HashCode = pure.utils.mathTools.HashCode;
using UnityEngine;

namespace pure.assetdb {
    public abstract class DataAsset : Asset, IFileAsset {
        [AssetSerializeField]
        public long version { get; set; }
        [AssetSerializeField]
        public long fileSize { get; set; }
        [AssetSerializeField]
        public AssetStorge storge { get; set; }
        [AssetSerializeField]
        public HashCode hashCode { get; set; }

        public string filePath {
            get { return file; }
        }

        public bool isDone { get; protected set; }
        public bool error { get; protected set; }

        public sealed override bool available {
            // Read sets isDone even after a failed read, so error must also be checked; this
            // property combines the two.
            get { return isDone && !error; }
        }

        public string Location() {
            return GetRootDirectory(storge);
        }

        /// <summary>
        /// Runs synchronously; a failed read sets error before isDone is set.
        /// </summary>
        public void Read() {
            read_asset();
            isDone = true;
        }

        private void read_asset() {
            var root = GetRootDirectory(storge);

            byte[] ba;
            if (!read_out(root, out ba)) {
                GlobalLogger.Error(string.Format("read error:{0}; {1}; {2}", storge, root, filePath));
                error = true;
                return;
            }

            ParseBytes(ba);
        }

        private bool read_out(string root, out byte[] ba) {
            var mode = readMode;
            // Files in the package are read through the native asset reader. Persisted files add the
            // content hash to the name, for example root/a.bin.<hash>. Any other storage throws.
            if (storge == AssetStorge.Local) {
                return CppFileTools.ReadAsset(root, filePath, mode, out ba);
            } else if (storge == AssetStorge.Persist) {
                var file = filePath;
                if (storge == AssetStorge.Persist) {
                    file = string.Format("{0}.{1}", file, hashCode);
                    // Avoids a doubled slash when root already ends in one.
                    file = root.EndsWith("/") ? root + file : root + "/" + file;
                }

                return CppFileTools.ReadFile(file, mode, out ba);
            }

            throw new Exception(string.Format("{0} is not support", storge));
        }

        protected abstract string rawfile { get; }

        protected virtual void ReadExtra(AssetReadContext ctx) {
            
        }

        protected virtual void OnRead() {
        }

        /// <summary>
        /// Always Decompress; both native read calls receive it.
        /// </summary>
        public CppFileReadMode readMode {
            get { return CppFileReadMode.Decompress; }
        }

        public sealed override void ReadBytes(AssetReadContext ctx) {
            // Reading starts at version, so the leading type value written by WriteBytes has to be
            // consumed before this runs. The field order must match WriteBytes exactly, and
            // ReadExtra must read what WriteExtra wrote.
            version = ctx.ba.ReadLong();
            hashCode = ctx.ba.ReadHash();
            fileSize = ctx.ba.ReadLong();
            storge = (AssetStorge) ctx.ba.ReadInt();
            file = ByteArrayTools.ReadString(ctx.ba, ctx.strings);
            
            // ReadExtra runs before OnRead, so OnRead sees every base and extra field already
            // restored.
            ReadExtra(ctx);
            OnRead();
        }

        public sealed override void WriteBytes(AssetWriteContext ctx) {
            // An Empty hash is only logged; the header is still written, and a later Persist read
            // builds its file name from that hash.
            if (hashCode.Empty()) {
                GlobalLogger.Error(this.filePath + " hash code is null");
            }
            
            var ba = new ByteWriter();
            try {
                // The type is written as an int ahead of the header, and the finished child is
                // then appended to ctx.sheet. The finally block disposes the writer whether or not
                // writing succeeds.
                ba.WriteInt((int) type);

                ba.WriteLong(version);
                ba.WriteHash(hashCode);
                ba.WriteLong(fileSize);
                ba.WriteInt((int) storge);

                ByteArrayTools.WriteString(ba, file, ctx.stringPool);

                WriteExtra(ba, ctx.stringPool);

                ctx.sheet.WriteChild(ba);
            } finally {
                if (ba != null) {
                    ba.Dispose();
                }
            }
            
        }

        public sealed override void Destory() {
            // Clearing both flags makes available false until the asset is read again.
            isDone = false;
            error = false;
            OnDestroy();
        }

        protected virtual void WriteExtra(ByteWriter ba, pure.database.ValuePool<string> stringPool) {
        }

        private void read_filesystem() {
            byte[] ba;
            if (!FileTools.ReadFile(this.rawfile, out ba)) {
                GlobalLogger.Error("read error:" + filePath);
                error = true;
                return;
            }

            if ((readMode & CppFileReadMode.Decompress) != 0) {
                ba = ByteArrayTools.UnZip(ba);
            }

            ParseBytes(ba);
        }

        protected abstract void ParseBytes(byte[] bytes);

        public abstract IEnumerator Load();

        protected abstract void OnDestroy();
    }

}
