/*
 * Holds the assets of one AssetType in two indexes: a string id map that holds the set, and a guid
 * map that only assets with a non-empty guid enter. Add fills both, logging a conflict and keeping
 * the earlier entry when an id or guid repeats. Remove drops the asset's entries from both.
 * Lookups go through either index, and the typed variants return null when the stored asset is not
 * a T. The bulk helpers, release calls and enumeration all walk the values of the id map.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using pure.utils.mathTools;
using HashCode = pure.utils.mathTools.HashCode;
using pure.utils.memory;

namespace pure.assetdb {
    public class AssetSheet : IEnumerable<Asset> {
        /// <summary>
        /// Static, so one callback serves every sheet, and Reserve does nothing while it is null.
        /// It receives both of a sheet's dictionaries and the requested capacity.
        /// </summary>
        public static AssetMapReserveCallback reserveCB;
        public AssetType type { get; }

        public delegate void AssetMapReserveCallback(
            Dictionary<string, Asset> a,
            Dictionary<HashCode, Asset> b,
            int size);

        private readonly Dictionary<string, Asset> _map = new Dictionary<string, Asset>();
        /// <summary>
        /// An asset enters this index only when GetGuid supplies a guid that is not Empty, so its
        /// Count can be less than size.
        /// </summary>
        private readonly Dictionary<HashCode, Asset> _guids = new Dictionary<HashCode, Asset>();

        private AssetDB _db;

        internal AssetSheet(AssetType t, AssetDB mgt) {
            type = t;
            _db = mgt;
        }

        public int size {
            get { return _map.Count; }
        }

        public void Add(Asset asset) {
            Asset exist;
            // The first asset registered under an id keeps it; a later one with the same id is not
            // stored, and both files are named in the log. db is set only on assets that are
            // stored.
            if (!_map.TryGetValue(asset.id, out exist)) {
                asset.db = _db;
                _map.Add(asset.id, asset);
            } else {
                UnityEngine.Debug.LogError(string.Format("Table {0} Error: , Asset.id [{1}] conflict \r\n",
                                            type, asset.id)
                                         + asset.file + "\r\n" +
                                         exist.file);
            }

            // A guid that GetGuid does not supply, or that is Empty, leaves _guids untouched; a
            // repeated guid keeps the earlier asset and logs both files.
            HashCode hashcode;
            if (asset.GetGuid(out hashcode)) {
                if (!hashcode.Empty()) {
                    if (!_guids.TryGetValue(hashcode, out exist)) {
                        _guids.Add(hashcode, asset);
                    } else {
                        UnityEngine.Debug.LogError(string.Format("Table {0} Error: , Asset.guid [{1}] conflict \r\n",
                                                    type, hashcode)
                                                 + asset.file + "\r\n" +
                                                 exist.file);
                    }
                }
            }
        }

        public Asset SelectOne(string assetId) {
            Asset asset;
            _map.TryGetValue(assetId, out asset);
            return asset;
        }

        /// <summary>
        /// Returns null both when the id is missing and when the stored asset is not a T, so
        /// callers cannot tell the two apart.
        /// </summary>
        public T SelectOne<T>(string assetId) where T : class {
            Asset asset;
            if (_map.TryGetValue(assetId, out asset)) {
                T t = asset as T;
                if (t != null) {
                    return t;
                }
            }

            return null;
        }

        /// <summary>
        /// The first asset of type T that match accepts, or null.
        /// </summary>
        public T SelectOne<T>(Predicate<T> match) where T : class {
            // Scans _map in dictionary enumeration order, which does not follow the ids, so when
            // several assets match, that order decides which one is returned.
            foreach (var asset in _map.Values) {
                if (asset is T t && match(t)) {
                    return t;
                }
            }

            return null;
        }

        public Asset SelectOne(HashCode guid) {
            Asset asset;
            _guids.TryGetValue(guid, out asset);
            return asset;
        }

        public T SelectOne<T>(HashCode guid) where T : class {
            Asset asset;
            if (_guids.TryGetValue(guid, out asset)) {
                T t = asset as T;
                if (t != null) {
                    return t;
                }
            }

            return null;
        }

        internal void ReleaseAsset(AssetLife bottomline) {
            foreach (Asset asset in _map.Values) {
                var res = asset as IReleasableAsset;
                if (res != null) {
                    res.ReleaseAsset(bottomline);
                }
            }
        }

        internal void UnloadUnusedAssets() {
            foreach (Asset asset in _map.Values) {
                var res = asset as IReleasableAsset;
                if (res != null) {
                    res.UnloadIfNotUsed();
                }
            }
        }

        /// <summary>
        /// list.ToArray() copies the matches into a new array before the using block disposes rv,
        /// so the result does not share the pooled list.
        /// </summary>
        public T[] ToArray<T>() where T : class {
            using (var rv = new RecycleListVO<T>()) {
                var list = rv.list;
                foreach (Asset asset in _map.Values) {
                    T t = asset as T;
                    if (t != null) {
                        list.Add(t);
                    }
                }

                return list.ToArray();
            }
        }

        /// <summary>
        /// Appends to list without clearing it; ToArray(ICollection) below does the same for any
        /// collection.
        /// </summary>
        public void ToList<T>(List<T> list) where T : class {
            foreach (Asset asset in _map.Values) {
                T t = asset as T;
                if (t != null) {
                    list.Add(t);
                }
            }
        }

        public void ToArray<T>(ICollection<T> to) where T : class {
            foreach (Asset asset in _map.Values) {
                T t = asset as T;
                if (t != null) {
                    to.Add(t);
                }
            }
        }

        /// <summary>
        /// act must not Add, Remove or Clear on this sheet, because that changes _map while its
        /// values are being enumerated, and the enumeration then throws.
        /// </summary>
        public void ForEach<T>(Action<T> act) where T : class {
            foreach (Asset asset in _map.Values) {
                T t = asset as T;
                if (t != null) {
                    act.Invoke(t);
                }
            }
        }

        public bool Contains(string id) {
            return _map.ContainsKey(id);
        }

        /// <summary>
        /// The guid to drop is read from the removed asset itself; an unknown id changes nothing.
        /// </summary>
        public void Remove(string id) {
            Asset exist;
            if (_map.TryGetValue(id, out exist)) {
                _map.Remove(id);
                HashCode hashcode;
                if (exist.GetGuid(out hashcode)) {
                    if (!hashcode.Empty()) {
                        _guids.Remove(hashcode);
                    }
                }
            }
        }

        public void Reserve(int capacity) {
            if (reserveCB != null) {
                reserveCB.Invoke(_map, _guids, capacity);
            }
        }

        public IEnumerator<Asset> GetEnumerator() {
            return _map.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        /// <summary>
        /// Calls Destory on each asset but leaves them registered; Clear is what empties both
        /// indexes, and it calls no Destory.
        /// </summary>
        public void DestoryAssets() {
            foreach (var asset in _map.Values) {
                asset.Destory();
            }
        }

        public void Clear() {
            _map.Clear();
            _guids.Clear();
        }
    }
}
