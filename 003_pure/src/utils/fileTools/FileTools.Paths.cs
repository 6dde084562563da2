using UnityEngine;

namespace pure.utils.fileTools
{
    /// <summary>
    /// The folders of the player: the read-only streaming assets that ship with it, and under the
    /// persistent data folder the download cache and the runtime files (local data, logs).
    /// </summary>
    public static partial class FileTools
    {
        public static string streamAssetAssetsPath => Application.streamingAssetsPath;

        public static string persistentCachePath => Application.persistentDataPath + "/cache";

        public static string persistentRuntimePath => Application.persistentDataPath + "/runtime";

        public static string wwwStreamingAssetsPath => to_www(streamAssetAssetsPath);

        public static string wwwPersistentCachePath => to_www(persistentCachePath);

        static string to_www(string path)
        {
            return path.Contains("://") ? path : "file://" + path;
        }
    }
}
