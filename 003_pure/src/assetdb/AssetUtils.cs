/*
 * Static entry points that turn a Unity object type plus a path, an address or a guid into an
 * asset of AssetDB.instance. Each generic method first maps T to an AssetType with
 * AssetTypeUtils.GetType, which throws for an unsupported T, and then queries that type's sheet.
 * Addresses go through s_address_book to a path, and the path selects the asset. Read and Load
 * throw when the asset is missing instead of returning null.
 */
using System;
using pure.utils.mathTools;
using HashCode = pure.utils.mathTools.HashCode;
using UnityEngine;
using pure.utils.json;
using pure.utils.task;

namespace pure.assetdb {
    public static class AssetUtils {
        /// <summary>
        /// 一旦启动资源系统，整个项目禁止再修改编辑系统的配置！
        /// </summary>
        public static bool isGameMode {
            get { return true; }
        }
        
        public static bool systemReady;
        public static bool isPcDebuging;
        public static bool isSceneDebuging;
        public static bool isHotloadSupported = true;
        
        
        /// <summary>
        /// Static and replaceable; AddressToPath and AddressToGUID both read whichever indexer is
        /// current, so ResetAddressBook affects both at once.
        /// </summary>
        private static AddressIndexer s_address_book = new AddressIndexer();

        public static void ResetAddressBook() {
            s_address_book = new AddressIndexer();
        }

        public static bool AddressToPath<T>(string address, out string path) where T : UnityEngine.Object {
            var type = AssetTypeUtils.GetType<T>();
            return s_address_book.Find(type, address, out path);
        }

        /// <summary>
        /// A null or empty path returns false before GetType runs, so even an unsupported T does
        /// not throw in that case.
        /// </summary>
        public static bool Contains<T>(string path) where T : UnityEngine.Object {
            if (string.IsNullOrEmpty(path)) {
                return false;
            }

            var type = AssetTypeUtils.GetType<T>();
            return AssetDB.instance.SelectOne(type, path) != null;
        }
        
        public static bool Contains<T>(HashCode hash) where T : UnityEngine.Object {
            // A sheet's guid index never holds an Empty hash, so one is rejected without a lookup.
            if (hash.Empty()) {
                return false;
            }
            
            var type = AssetTypeUtils.GetType<T>();
            return AssetDB.instance.Sheet(type).SelectOne(hash) != null;
        }

        /// <summary>
        /// Returns string.Empty, not null, both for an Empty hash and for a guid with no asset.
        /// </summary>
        public static string GUIDToPath<T>(HashCode hash) where T : UnityEngine.Object {
            if (hash.Empty()) {
                return string.Empty;
            }
            var type = AssetTypeUtils.GetType<T>();
            var asset = AssetDB.instance.Sheet(type).SelectOne(hash);
            if (null == asset) {
                return string.Empty;
            }

            return asset.file;
        }

        /// <summary>
        /// The address and the asset are both looked up in T's sheet. A missing address or asset
        /// returns HashCode.Zero.
        /// </summary>
        public static HashCode AddressToGUID<T>(string addr) where T:UnityEngine.Object {
            if (string.IsNullOrEmpty(addr)) {
                return HashCode.Zero;
            }
            
            var type = AssetTypeUtils.GetType<T>();
            string path;
            if (!s_address_book.Find(type, addr, out path)) {
                return HashCode.Zero;
            }
            
            // The asset must be an AddressAsset; any other asset at that path also gives
            // HashCode.Zero.
            var asset = AssetDB.instance.Sheet(type).SelectOne<AddressAsset>(path);
            if (null == asset) {
                return HashCode.Zero;
            }

            return asset.guid;
        }
        
        /// <summary>
        /// Read and Load differ only in which method of UnityAsset&lt;T&gt; they call. Both throw
        /// when the file is missing from T's sheet or its asset is not a UnityAsset&lt;T&gt;.
        /// </summary>
        public static IAssetTask<T> Read<T>(string file, AssetLife life = AssetLife.SceneLife) where T : UnityEngine.Object {
            var type = AssetTypeUtils.GetType<T>();
            var asset = AssetDB.instance.SelectOne(type, file) as UnityAsset<T>;
            if (asset == null) {
                throw new Exception(string.Format("{0} [{1} lost]", file, typeof(T)));
            }

            return asset.Read(life);
        }


        public static IAssetTask<T> Load<T>(string file, AssetLife life = AssetLife.SceneLife) where T : UnityEngine.Object {
            var type = AssetTypeUtils.GetType<T>();
            var asset = AssetDB.instance.SelectOne(type, file) as UnityAsset<T>;
            if (asset == null) {
                throw new Exception(string.Format("{0} [{1} lost]", file, typeof(T)));
            }

            return asset.Load(life);
        }

        /// <summary>
        /// T only names the type in the error message; the lookup always uses the UnityAsset sheet,
        /// and the task is typed as ScriptableObject.
        /// </summary>
        public static IAssetTask<ScriptableObject> LoadAsset<T>(string file, AssetLife life = AssetLife.SceneLife) where T : ScriptableObject {
            var asset = AssetDB.instance.SelectOne(AssetType.UnityAsset, file) as UnityAsset<ScriptableObject>;
            if (asset == null) {
                throw new Exception(string.Format("{0} [{1} lost]", file, typeof(T)));
            }

            return asset.Load(life);
        }
    }
}
