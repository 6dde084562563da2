/*
 * Turns a short asset name into its file path for one of four asset types. A key that already
 * begins with "Assets/" is returned unchanged. Any other key is looked up in a per-type
 * dictionary, which is filled from AssetDB.instance the first time that type is queried and reused
 * afterwards. When two assets share a name, the one seen first is kept, and a conflict is logged
 * only for names that start with one of the listed prefixes.
 */
using System;
using System.Collections.Generic;
using pure.utils.debug;

namespace pure.assetdb
{
    //地址索引器
    internal class AddressIndexer
    {
        /// <summary>
        /// The prefixes are compared against the lowercased name, so the match ignores case:
        /// "IconSword" becomes "iconsword" and counts under "icon".
        /// </summary>
        private static readonly string[] check_prefix = { "icon3d", "icon", "rp", "ep" };

        /// <summary>
        /// One lazily filled cache per supported type; any type not listed here makes find_assetdb
        /// throw.
        /// </summary>
        private readonly RuntimeCache[] _runtimes =
        {
            new RuntimeCache { type = AssetType.Prefab }, new RuntimeCache { type = AssetType.Audio },
            new RuntimeCache { type = AssetType.Sprite }, new RuntimeCache { type = AssetType.UnityAsset }
        };


        public bool Find(AssetType t, string key, out string url)
        {
            if (string.IsNullOrEmpty(key))
            {
                url = string.Empty;
                return false;
            }

            if (key.StartsWith("Assets/"))
            {
                url = key;
                return true;
            }

            return find_assetdb(t, key, out url);
        }


        private static bool should_check_conflict(string str)
        {
            foreach (var p in check_prefix)
            {
                if (str.StartsWith(p))
                    return true;
            }

            return false;
        }

        private bool tryget_runtime(AssetType a, out RuntimeCache r)
        {
            foreach (var runtime in _runtimes)
            {
                if (runtime.type == a)
                {
                    r = runtime;
                    return true;
                }
            }

            r = null;
            return false;
        }

        private bool find_assetdb(AssetType t, string key, out string url)
        {
            url = string.Empty;
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }

            if (key.StartsWith("Assets/"))
            {
                url = key;
                return true;
            }

            // Only Prefab, Audio, Sprite and UnityAsset have a cache, so any other type throws
            // instead of returning false.
            if (!tryget_runtime(t, out var slot))
                throw new Exception($"{t} is not support element");


            var map = slot.slot;

            if (map == null)
            {
                map = new Dictionary<string, Asset>();

                foreach (var asset in AssetDB.instance.Sheet(slot.type))
                {
                    var name = asset.name;
                    // For duplicate names, the asset seen first in the sheet stays; later ones are
                    // left out of the lookup.
                    if (!map.TryGetValue(name, out var existing))
                        map.Add(name, asset);
                    else
                    {
                        if (should_check_conflict(name.ToLower()))
                            GlobalLogger.Error($"{t} key {name} conflict \r\n {existing.file} ={asset.file} ");
                    }
                }

                // The map is stored once, so assets added to the sheet after this point are not
                // seen by later lookups of the same type.
                slot.slot = map;
            }


            if (map.TryGetValue(key, out var re))
            {
                url = re.file;
                return true;
            }

            return false;
        }

        private class RuntimeCache
        {
            internal AssetType type;
            internal Dictionary<string, Asset> slot;
        }
    }
}
