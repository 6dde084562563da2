/*
 * Groups asset bundles so they can be pinned and loaded together. BundleCollection holds a set of
 * Asset_Bundle. Lock calls Use on each bundle once, Unlock calls Release on each only if locked
 * and then always empties the set, and adds are refused after Lock. BundleCollectionLoader counts
 * the bundles that are not yet available and subscribes to each one's completion. It reports done
 * when every counted bundle has loaded or any one has failed.
 */
using System.Collections;
using System.Text;
using pure.net;
using pure.utils.task;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace pure.assetdb {
    public class BundleCollection : System.Collections.Generic.ICollection<Asset_Bundle> {
        private readonly System.Collections.Generic.HashSet<Asset_Bundle> _bundles
            = new System.Collections.Generic.HashSet<Asset_Bundle>();

        /// <summary>
        /// True between Lock and Unlock; it keeps Use and Release paired once per bundle even if
        /// Lock or Unlock is called twice.
        /// </summary>
        private bool _used;

        public int Count {
            get { return _bundles.Count; }
        }

        public bool IsReadOnly {
            get { return false; }
        }

        public void Lock() {
            if (_used) {
                return;
            }
            
            _used = true;
            foreach (var bundle in _bundles) {
                bundle.Use();
            }
        }

        public void Unlock() {
            if (_used) {
                _used = false;
                foreach (var bundle in _bundles) {
                    bundle.Release();
                }
            }

            _bundles.Clear();
        }

        public ICoTask Load() {
            return new BundleCollectionLoader(this).Load();
        }

        public ICoTask Read() {
            return new BundleCollectionLoader(this).Read();
        }

        public System.Collections.Generic.IEnumerator<Asset_Bundle> GetEnumerator() {
            return _bundles.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        /// <summary>
        /// Add is reachable only through the ICollection interface and fails once the bundles are
        /// in use, since Use would never be called on the added bundle.
        /// </summary>
        void System.Collections.Generic.ICollection<Asset_Bundle>.Add(Asset_Bundle item) {
            if (_used) {
                throw new System.Exception("Collection used");
            }

            _bundles.Add(item);
        }

        bool System.Collections.Generic.ICollection<Asset_Bundle>.Remove(Asset_Bundle item) {
            return _bundles.Remove(item);
        }

        /// <summary>
        /// Clearing through the interface goes through Unlock, so locked bundles are released
        /// before the set empties.
        /// </summary>
        void System.Collections.Generic.ICollection<Asset_Bundle>.Clear() {
            Unlock();
        }

        bool System.Collections.Generic.ICollection<Asset_Bundle>.Contains(Asset_Bundle item) {
            return _bundles.Contains(item);
        }

        void System.Collections.Generic.ICollection<Asset_Bundle>.CopyTo(Asset_Bundle[] array, int arrayIndex) {
            _bundles.CopyTo(array, arrayIndex);
        }
    }
    
    public class BundleCollectionLoader : ICoTask {
        private readonly System.Collections.Generic.ICollection<Asset_Bundle> _bundles;
        /// <summary>
        /// _total counts the bundles this loader waits on and _loaded counts successful callbacks;
        /// both start at zero and only grow.
        /// </summary>
        private int _total;
        private int _loaded;
        private readonly StringBuilder _errs = new StringBuilder();

        public bool isDone { get; private set; }
        public float progress { get; private set; }
        public bool error { get; private set; }
        public string errmsg {
            get {
                if (_errs.Length > 0) {
                    return _errs.ToString();
                }

                return string.Empty;
            }
        }

        public BundleCollectionLoader(System.Collections.Generic.ICollection<Asset_Bundle> c) {
            _bundles = c;
        }
        
        public BundleCollectionLoader Load() {
            foreach (var ab in _bundles) {
                if (!ab.available) {
                    ab.AddListener(on_loaded);
                    ab.Load();
                    _total++;
                }
            }

            // With nothing to wait on, the task completes at once with progress 1, and the shared
            // loader is not started.
            if (_total > 0) {
                AssetDB.loader.Start();
            } else {
                isDone = true;
                progress = 1;
            }

            return this;
        }

        public BundleCollectionLoader Read() {
            foreach (var ab in _bundles) {
                if (!ab.available) {
                    // Remote bundles always load asynchronously. A bundle that is already loading
                    // is only listened to, so it is counted without a second Load call.
                    if (ab.storge == AssetStorge.Remote) {
                        ab.AddListener(on_loaded);
                        ab.Load();
                        _total++;
                    } else if (ab.loading) {
                        ab.AddListener(on_loaded);
                        _total++;
                    } else {
                        // Other bundles are read at once. One that is not a native bundle still
                        // needs an asynchronous Load and is counted, and CopyShader runs after the
                        // read either way.
                        ab.Read();
                        if (!ab.nativeBundle) {
                            ab.AddListener(on_loaded);
                            ab.Load();
                            _total++;
                        }

                        ab.CopyShader();
                    }
                }
            }

            if (_total > 0) {
                AssetDB.loader.Start();
            } else {
                isDone = true;
                progress = 1;
            }

            return this;
        }

        private void on_loaded(Asset_Bundle ab, LoadResult result) {
            ab.RemoveListener(on_loaded);
            switch (result) {
                case LoadResult.OK:
                    ab.CopyShader();
                    _loaded++;
                    // Progress is the loaded fraction; for example, 3 of 4 bundles gives 0.75, and
                    // the last one sets it to exactly 1.
                    progress = (float) _loaded / _total;
                    if (_loaded >= _total) {
                        isDone = true;
                        progress = 1;
                    }
                    break;
                case LoadResult.Error:
                    // One failure marks the whole task done with error while other counted bundles
                    // may still be pending; their later callbacks still arrive and update
                    // progress.
                    isDone = true;
                    error = true;
                    _errs.AppendFormat("{0} load fail\r\n", ab.filePath);
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("result", result, null);
            }
        }
    }
}
