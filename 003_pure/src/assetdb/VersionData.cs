using System;
using System.Text;
using pure.utils.fileTools;
using pure.utils.json;

namespace pure.assetdb
{
    /// <summary>
    /// A resource version: its number and the folder its files sit in on the resource site.
    /// version.ver holds it as JSON: {"version":N,"directory":"..."}. A higher number is newer.
    /// </summary>
    public struct VersionData
    {
        public const string FILE = "version.ver";

        public long version;
        public string directory;

        public bool isValid => version > 0;

        public bool Read(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
                return false;
            return Read(JsonNode.Parse(Encoding.UTF8.GetString(bytes)));
        }

        public bool Read(JsonNode node)
        {
            if (node == null || !node.ContainsKey("version"))
                return false;
            version = (long)node["version"];
            directory = (string)node["directory"];
            return true;
        }

        /// <summary>
        /// Reads a version file; false when it is missing or not a version.
        /// </summary>
        public bool Read(string file)
        {
            if (!FileTools.ReadFile(file, out byte[] bytes))
                return false;
            try
            {
                return Read(bytes);
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// The version shipped in streaming assets.
        /// </summary>
        public bool ReadStream()
        {
            return Read(FileTools.streamAssetAssetsPath + "/" + FILE);
        }

        /// <summary>
        /// The version last downloaded into the persistent cache.
        /// </summary>
        public bool ReadCurrent()
        {
            return Read(HotfixDll.currentVersionFile);
        }

        public JsonObject ToJson()
        {
            var jo = new JsonObject();
            jo["version"] = version;
            jo["directory"] = directory ?? string.Empty;
            return jo;
        }

        public void Write(string file)
        {
            FileTools.WriteFile(file, ToJson().ToString());
        }

        public static bool operator >(VersionData a, VersionData b) => a.version > b.version;

        public static bool operator <(VersionData a, VersionData b) => a.version < b.version;

        public override string ToString() => $"{version}({directory})";
    }
}
