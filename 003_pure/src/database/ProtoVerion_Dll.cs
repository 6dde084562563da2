using System;
using pure.assetdb;

namespace pure.database
{
    /// <summary>
    /// The config protocol files of the build: the base file (proto_unversion) and the one of the
    /// current version (proto_ver_N). Over the web both come downloaded; else Init reads them
    /// from the catalogue.
    /// </summary>
    [Serializable]
    public class ProtoVerion_Dll
    {
        /// <summary>
        /// A version the protocol went through.
        /// </summary>
        [Serializable]
        public class History
        {
            public int version;
            public string note;
        }

        public int version;
        public History[] histories = new History[0];

        [NonSerialized] public byte[] webNoneVersion;
        [NonSerialized] public byte[] webCurrentVersion;

        public byte[] noneVersion { get; private set; }
        public byte[] currentVersion { get; private set; }

        public const string NONE_VERSION_FILE = "config/proto_unversion.bytes";

        public string currentVersionFile => $"config/proto_ver_{version}.bytes";

        public void Init()
        {
            noneVersion = webNoneVersion ?? read(NONE_VERSION_FILE);
            currentVersion = webCurrentVersion ?? read(currentVersionFile);
        }

        private static byte[] read(string file)
        {
            var db = AssetDB.instance;
            var asset = db?.SelectOne<Asset_Buffer>(AssetType.Buffer, file);
            if (asset == null)
                throw new Exception("proto file: " + file + " lost");
            if (asset.buffer == null)
                asset.Read();
            if (asset.buffer == null)
                throw new Exception("proto file: " + file + " read fail");
            return asset.buffer;
        }
    }
}
