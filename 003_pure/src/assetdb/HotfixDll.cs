/*
 * Shared hotfix state: names of bundle version files, paths under the persistent cache, the set of
 * uploaded metadata names, and the list of loaded hot assemblies that TryGet searches.
 */
using System.Collections.Generic;
using System.Reflection;
using pure.utils.fileTools;
using UnityEngine;

namespace pure.assetdb {
    public static class HotfixDll {
        public const string BUNDLE_FILE_JSON = "bundlejo.json";
        public const string BUNDLE_FILE_BIN = "bundle.ver";

        public static bool TryGet(string n, out Assembly a) {
            if (null != hotAssemblies) {
                // Linear scan comparing simple assembly names case-sensitively; the first match
                // wins, and a miss returns null with false.
                foreach (var v in hotAssemblies) {
                    if (v.GetName().Name == n) {
                        a = v;
                        return true;
                    }
                }
            }

            a = null;
            return false;
        }

        /// <summary>
        /// Static initializers run in textual order, so cacheRoot must stay above the paths built
        /// from it.
        /// </summary>
        public static readonly string cacheRoot = FileTools.persistentCachePath;
        public static readonly string asmVersionFile = cacheRoot + "/assembly_version.ver";
        public static readonly string asmRecordFile = cacheRoot + "/assembly_record.ver";
        public static readonly string currentVersionFile = cacheRoot + "/version.ver";
        public static readonly string currentBundleFile = cacheRoot + "/bundle.ver";

        public static readonly HashSet<string> hotMetaUploaded = new HashSet<string>();
        public static readonly List<Assembly> hotAssemblies = new List<Assembly>();

        public const string HOTFIX = "hotfix";
        public const string METADATA = "metadata";
    }
}
