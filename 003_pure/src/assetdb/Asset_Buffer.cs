/*
 * Holds a raw byte payload whose source path is chosen by the serialized bufferType. For ProtoVer
 * that path is a .bytes file under the config source folder, named after the asset's name. Load
 * fetches the bytes through the shared loader and keeps them unchanged. ReadExtra and WriteExtra
 * persist bufferType as an int.
 */
using System;
using System.Collections;
using pure.database;
using pure.lang;
using pure.refactor.serialize;

namespace pure.assetdb
{
    public sealed class Asset_Buffer : DataAsset
    {
        public enum BufferType
        {
            ProtoVer,
        }

        [AssetSerializeField] 
        public BufferType bufferType;

        private string _rawfile;
        public override AssetType type => AssetType.Buffer;

        public byte[] buffer { get; private set; }

        protected override string rawfile
        {
            get
            {
                // The path is cached after it is first built, and any bufferType other than
                // ProtoVer throws.
                if (!string.IsNullOrEmpty(_rawfile))
                {
                    return _rawfile;
                }

                switch (bufferType)
                {
                    case BufferType.ProtoVer:
                    {
                        _rawfile = $"Assets/Res/Data/Source/Config/{this.name}.bytes";
                        return _rawfile;
                    }
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        protected override void ParseBytes(byte[] bytes)

        {
            buffer = bytes;
        }

        public override IEnumerator Load()
        {
            var req = pure.net.Req_Bytes.From(this);
            req = AssetDB.loader.Load(req, true);
            // The request is polled once per frame until the loader finishes. On error only the
            // error flag is set, and buffer keeps its previous value.
            while (!req.isDone)
            {
                yield return null;
            }

            if (req.error)
            {
                error = true;
                yield break;
            }

            // Stores req.asset directly instead of going through ParseBytes; both only assign
            // buffer.
            isDone = true;
            buffer = req.asset;
        }

        protected override void ReadExtra(AssetReadContext ctx)
        {
            bufferType = (BufferType)ctx.ba.ReadInt();
        }

        protected override void WriteExtra(ByteWriter ba, ValuePool<string> stringPool)
        {
            ba.WriteInt((int)bufferType);
        }

        protected override void OnDestroy()
        {
            buffer = null;
        }
    }
}
