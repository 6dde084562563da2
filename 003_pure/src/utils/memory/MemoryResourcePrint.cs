/*
 * Logs how many materials, 2D textures and meshes Unity currently holds, grouped by name. On every
 * call after the first, it also logs the per-name change since the previous call. Each type keeps
 * its last name-to-count table in a static History, which print_object replaces at the end.
 * PrintGameObjectPoolUsage separately maps live objects under the long-life root back to their
 * prefabs and finds the bundles those prefabs need. It then logs bundles that are needed but not
 * kept forever, and bundles that are kept forever but not needed.
 */
using System.Collections.Generic;
using System.Text;
using pure.assetdb;
using UnityEngine;

namespace pure.utils.memory
{

    public static class MemoryResourcePrint
    {

        public static bool unloading = false;
        /// <summary>
        /// Snapshot from the previous call for one object type: the instance count and how many
        /// objects shared each name.
        /// </summary>
        class History
        {
            internal Dictionary<string, int> hash;
            internal int count;
        }

        static History materials;
        static History textures;
        static History meshs;

        public static void PrintUnloadingElement(string message, Object context)
        {
        }

        public static void Print()
        {
            print_object<Material>(ref materials);
            print_object<Texture2D>(ref textures);
            print_object<Mesh>(ref meshs);
        }

        /// <summary>
        /// History is passed by ref so the static field for this type is overwritten with the new
        /// snapshot; while that field is still null, only the count line is logged.
        /// </summary>
        static void print_object<T>(ref History history) where T : UnityEngine.Object
        {

            var ms = Resources.FindObjectsOfTypeAll<T>();
            Debug.Log(string.Format("-------- count of <{0}> current:{1} ,history:{2}--------", typeof(T), ms.Length, (history?.count ?? 0)));

            StringBuilder sb = new StringBuilder();
            Dictionary<string, int> hash = new Dictionary<string, int>();

            // Objects with the same name collapse into one entry, so three meshes with the same
            // name give a single key with value 3.
            for (int i = 0; i < ms.Length; i++)
            {
                var name = ms[i].name;
                if (!hash.ContainsKey(name))
                {
                    hash.Add(name, 1);
                }
                else
                {
                    hash[name]++;
                }
            }

            sb.Length = 0;
            

            if (history != null)
            {
                sb.AppendFormat("dif<{0}>--------------\r\n", typeof(T));
                foreach (var it in hash)
                {
                    if (!history.hash.ContainsKey(it.Key))
                    {
                        sb.AppendFormat("{0} add {1}\r\n", it.Key, it.Value);
                    }
                    else
                    {
                        var t = history.hash[it.Key];
                        // Example: 3 now and 1 before gives diff = 2 and the line "name 3=>1 +2".
                        // Equal counts print nothing.
                        var diff = it.Value - t;
                        if (diff > 0)
                        {
                            sb.AppendFormat("{0} {1}=>{2} +{3}\r\n", it.Key, it.Value, t, diff);
                        }
                        else if (diff < 0)
                        {
                            sb.AppendFormat("{0} {1}=>{2} -{3}\r\n", it.Key, it.Value, t, -diff);
                        }
                    }
                }


                // Names that are in the old table but absent now are reported as deleted, with
                // their old count.
                foreach (var it in history.hash)
                {
                    if (!hash.ContainsKey(it.Key))
                    {
                        sb.AppendFormat("{0} delete {1}\r\n", it.Key, it.Value);
                    }
                }
                Debug.Log(sb);
            }

            history = new History
            {
                count = ms.Length,
                hash = hash
            };
        }

        public static void PrintGameObjectPoolUsage()
        {
            var longLifePoolPrefabs = GameObjectPool.GetPoolingPrefabs(LifeMode.LongLife);
            var prefabs = new HashSet<GameObject>();
            foreach (var p in longLifePoolPrefabs)
            {
                prefabs.Add(p);
            }


            var longLiveRoot = GameObjectUtils.longLiveObject.transform;

            var goBeUsing = new HashSet<GameObject>();
            // A long-life child whose IPrefabSource has a prefab is counted as that prefab, and
            // any other child counts as itself; a source with no prefab is logged and skipped.
            for (int i = 0; i < longLiveRoot.childCount; i++)
            {
                var go = longLiveRoot.GetChild(i).gameObject;
                if (go.TryGetComponent<IPrefabSource>(out var info))
                {
                    var prefab = info.prefab;
                    if (!prefab)
                    {
                        Debug.LogError($"{go} has info {info} but no prefab");
                        continue;
                    }

                    go = prefab;
                }
                goBeUsing.Add(go);
            }
            StringBuilder sb = new StringBuilder();


            HashSet<Asset_Bundle> abset = new HashSet<Asset_Bundle>();

            // Prefab assets are matched by name only, so every prefab asset that shares a name
            // with a used object contributes its bundles.
            HashSet<string> cachePrefabs = new HashSet<string>();

            foreach (var go in goBeUsing)
            {
                cachePrefabs.Add(go.name);
            }


            AssetDB.instance.Sheet(AssetType.Prefab).ForEach<Asset_Prefab>(o =>
            {
                if (cachePrefabs.Contains(o.name))
                {
                    o.FindRelativeBundleData(abset);
                }
            });


            // Bundles that used prefabs need but that are not marked keepForever are reported as
            // miss deleted.
            foreach (var b in abset)
            {
                if (b.keepForever) continue;
                sb.AppendFormat("miss deleted: {0}\r\n", b.name);

            }


            var allBundle = AssetDB.instance.Sheet(AssetType.Bundle).ToArray<Asset_Bundle>();
            foreach (var bundle in allBundle)
            {
                if (bundle.keepForever && !abset.Contains(bundle))
                {

                    sb.AppendFormat("not using but keep: {0}\r\n", bundle.name);
                }
            }
            Debug.Log(sb);

        }



    }

}
