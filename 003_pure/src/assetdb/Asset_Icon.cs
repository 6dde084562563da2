/*
 * Describes an icon as a key, a width and a height, plus a backing texture or video asset named by
 * file. The backing asset is looked up lazily from the database and cached. Availability comes
 * from that asset, and id comes from key.
 */
using pure.refactor.serialize;

namespace pure.assetdb
{
    public class Asset_Icon : Asset
    {
        public const string ROOT = "Assets/Res/Icon/";

        [AssetSerializeField]
        public IconType iconType;

        // 如果是movie就是拼接过的图集，这里是movie中 sprite 的/ object 的 名字
        // 如果是image就是一张png,这里是png的名字
        [AssetSerializeField]
        public string key;

        [AssetSerializeField]
        public float width;
        [AssetSerializeField]
        public float height;


        private Asset _asset;

        /// <summary>
        /// Reports false when no backing asset is found.
        /// </summary>
        public override bool available => get_asset()?.available??false;

        public override string id => key;

        private Asset get_asset()
        {
            // Movie icons resolve to a RawVideo asset and all others to a Texture. A null lookup
            // is not cached, so the next call retries it.
            return _asset ?? (_asset = db.SelectOne(iconType == IconType.Movie ? AssetType.RawVideo : AssetType.Texture, file));
        }

        public override AssetType type => AssetType.Icon;

        public override void Destory()
        {
            _asset = null;
        }
        
        public sealed override void ReadBytes(AssetReadContext ctx)
        {
            key = ByteArrayTools.ReadString(ctx.ba, ctx.strings);
            file = ByteArrayTools.ReadString(ctx.ba, ctx.strings);
            // iconType is stored as one byte, so its values must fit in 0–255. The order key,
            // file, type, width, height must match WriteBytes.
            iconType = (IconType)ctx.ba.ReadByte();
            width = ctx.ba.ReadFloat();
            height = ctx.ba.ReadFloat();
        }

        public sealed override void WriteBytes(AssetWriteContext ctx)
        {
            using var ba = new ByteWriter();  
            ba.WriteInt((int)type);
            ByteArrayTools.WriteString(ba, key, ctx.stringPool);
            ByteArrayTools.WriteString(ba, file, ctx.stringPool);
            ba.WriteByte((byte)iconType);
            ba.WriteFloat(width);
            ba.WriteFloat(height);
            ctx.sheet.WriteChild(ba);
        }


    }
}
