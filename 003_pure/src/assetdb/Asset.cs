/*
 * Defines the abstract base that every asset kind derives from. Subclasses supply the type,
 * availability, teardown and the ReadBytes/WriteBytes serialization pair. The base derives a
 * display name from file and maps a storage kind to a root folder. One static set, shared by all
 * assets, records which assets are currently loading. Subclasses add and remove entries through
 * AddLoading, RemoveLoading or a loading_lock scope, and loadingCount and GetLoadingObject report
 * on that set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using JetBrains.Annotations;
using pure.database;
using pure.lang;
using pure.refactor.serialize;
using pure.utils.fileTools;
using pure.utils.mathTools;
using HashCode = pure.utils.mathTools.HashCode;

namespace pure.assetdb
{
   
    [Serializable]
    public abstract class Asset
    {
        /// <summary>
        /// This is a HashSet, so adding an asset twice does nothing, and one removal clears it
        /// however many adds came before.
        /// </summary>
        private static readonly HashSet<Asset> loadings = new HashSet<Asset>();

        protected struct loading_lock : IDisposable
        {
            private Asset _asset;

            internal loading_lock(Asset asset)
            {
                _asset = asset;
                loadings.Add(_asset);
            }

            public void Dispose()
            {
                // Nulling the field after removal makes a second Dispose on the same value do
                // nothing.
                if (_asset != null)
                {
                    loadings.Remove(_asset);
                    _asset = null;
                }
            }
        }

        private string _name;

        [AssetSerializeField] 
        public string file;

        public AssetDB db;
        
        public abstract AssetType type { get; }

        public abstract bool available { get; }

        public abstract void Destory();

        public abstract void ReadBytes(AssetReadContext ctx);

        public abstract void WriteBytes(AssetWriteContext ctx);

        public static int loadingCount => loadings.Count;

        public virtual string id => file;

        public string name
        {
            get
            {
                // The name is cached only once it is non-empty, so a later change to file does not
                // refresh it. If GetFileName yields an empty string, the lookup repeats on every
                // read.
                if (string.IsNullOrEmpty(_name))
                {
                    _name = FileTools.GetFileName(file);
                }

                return _name;
            }
        }

        protected static void AddLoading(Asset asset)
        {
            loadings.Add(asset);
        }

        protected static void RemoveLoading(Asset asset)
        {
            loadings.Remove(asset);
        }

        internal static void ClearLoading()
        {
            loadings.Clear();
        }

        public static string GetLoadingObject()
        {
            var sb = new StringBuilder();
            foreach (var asset in loadings)
            {
                sb.AppendFormat("loading: {0}\r\n", asset);
            }

            return sb.ToString();
        }

        public string GetRootDirectory(AssetStorge storage)
        {
            switch (storage)
            {
                case AssetStorge.Local:
                    return FileTools.streamAssetAssetsPath;
                case AssetStorge.Remote:
                case AssetStorge.Persist:
                    // Remote and Persist share the persistent cache folder, and any other value
                    // throws.
                    return FileTools.persistentCachePath;
                default:
                    throw new ArgumentOutOfRangeException(nameof(storage), storage, null);
            }
        }

        /// <summary>
        /// By default no hash is reported: code is zeroed and false is returned.
        /// </summary>
        internal virtual bool GetGuid(out HashCode code)
        {
            code = default;
            return false;
        }
    }
}
