/*
 * Wraps one Unity AssetBundle with reference counting, a dependency list and a load state machine
 * (Nothing, Loading, Error, Loaded). Load starts an asynchronous request through AssetDB.loader
 * and registers the bundle in the shared loading set. on_bundle_loaded records the result and
 * notifies listeners, and later Load calls replay the stored result. Read instead loads Local and
 * Persist bundles synchronously from disk. Use and Release count holders, and the native bundle is
 * unloaded only when that count is zero and keepForever is off. Dependency names are resolved
 * lazily against the database's Bundle sheet, and ForceStorge pushes this bundle's storage down
 * through its dependency graph.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using JetBrains.Annotations;
using pure.database;
using pure.lang;
using pure.net;
using pure.refactor.serialize;
using pure.utils.debug;
using pure.utils.events;
using pure.utils.fileTools;
using pure.utils.mathTools;
using HashCode = pure.utils.mathTools.HashCode;
using UnityEngine;

namespace pure.assetdb
{
    /// <summary>
    /// 单个AssetBundle，会存储一些Sprite，Prefab
    /// </summary>
    public sealed class Asset_Bundle : Asset, IFileAsset
    {
        class LoadEvent : SimpleEvent<Asset_Bundle, LoadResult>
        {
            
        }

        /// <summary>
        /// Listeners are called on each completed load, and again on every Load call made after the
        /// outcome is known.
        /// </summary>
        private readonly LoadEvent _events = new LoadEvent();

        private Status _status;

        [AssetSerializeField] public string[] dependencies = new string[0];

        /// <summary>
        /// Holds the resolved dependency objects, built on first use by ensure_depends and then
        /// reused; null means they are not resolved yet.
        /// </summary>
        private Asset_Bundle[] _depends;

        /// <summary>
        /// 有多少物体持有这个对象
        /// </summary>
        private int _refcount;

       

        public string filePath => file;

        public override AssetType type => AssetType.Bundle;

        public override bool available => nativeBundle;

        /// <summary>
        /// 是否永久存在，再也不清理
        /// </summary>
        public bool keepForever { get; set; }

        public AssetBundle nativeBundle { get; private set; }

        [AssetSerializeField]
        public AssetStorge storge { get; set; } = AssetStorge.Remote;
    
        /// <summary>
        /// For example, a Remote file "ui/main.ab" gives the persistent cache folder plus
        /// "/ui/main.ab". Persist bundles on disk carry an extra ".hashCode" suffix, which Read and
        /// FileCorrupted add.
        /// </summary>
        public string fileURL => GetRootDirectory(storge) + "/" + file;

        public bool loading => _status == Status.Loading;
        
        [AssetSerializeField]
        public long version { get; set; }

        [AssetSerializeField]
        public long fileSize { get; set; }
    
        [AssetSerializeField]
        public HashCode hashCode { get; set; }

        [AssetSerializeField]
        [PublicAPI]
        public long installVersion { get; private set; }

        public void Use()
        {
            _refcount++;
        }

        public void Release()
        {
            _refcount--;
            // Unbalanced Release calls are logged and clamped to zero, and the unload check still
            // runs afterwards.
            if (_refcount < 0)
            {
                GlobalLogger.Error(string.Format("{0} ref count is negtive {1}", filePath, _refcount));
                _refcount = 0;
            }

            unload_asset();
        }

        public override void Destory()
        {
            // Forces teardown whatever the holder count and the keepForever flag.
            _refcount = 0;
            keepForever = false;
            unload_asset();
        }

        private void unload_asset()
        {
            // Example: after two Use calls and one Release the count is 1, so nothing unloads; the
            // second Release brings it to 0 and unloads.
            if (_refcount == 0 && !keepForever)
            {
                if (nativeBundle)
                {
                    // Unload(true) also destroys the objects already loaded from the bundle.
                    nativeBundle.Unload(true);
                }

                nativeBundle = null;

                switch (_status)
                {
                    case Status.Nothing:
                        break;
                    case Status.Error:
                        break;
                    // A bundle that is still loading keeps its Loading status; only the error is
                    // logged.
                    case Status.Loading:
                        GlobalLogger.Error("release unloading bundle:" + name);
                        break;
                    case Status.Loaded:
                        // Resetting to Nothing lets a later Load request the file again. Error is
                        // left as is, so a failed bundle keeps reporting Error.
                        _status = Status.Nothing;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        private void ensure_depends()
        {
            if (_depends != null)
            {
                return;
            }

            if (dependencies.Length == 0)
            {
                _depends = ZeroBuffer<Asset_Bundle>.Buffer;
                return;
            }

            var temp    = new Asset_Bundle[dependencies.Length];
            var sheet   = db.Sheet(AssetType.Bundle);
            int counter = 0;
            // Names not found in the Bundle sheet are logged and skipped, and so are
            // self-references, so the result may be shorter than dependencies.
            for (var i = 0; i < temp.Length; i++)
            {
                var dep = sheet.SelectOne<Asset_Bundle>(dependencies[i]);
                if (dep == null)
                {
                    GlobalLogger.Error("AssetBundle " + dependencies[i] + " not packin");
                    continue;
                }

                if (dep == this)
                {
                    GlobalLogger.Error("AssetBundle " + dependencies[i] + " using self");
                    continue;
                }

                temp[counter++] = dep;
            }

            // Compacts the array. For example, three names with one missing give counter 2 and a
            // copied two-element array, and no matches give the shared empty buffer.
            if (counter == 0)
            {
                temp = ZeroBuffer<Asset_Bundle>.Buffer;
            }
            else if (temp.Length != counter)
            {
                var real = new Asset_Bundle[counter];
                Array.Copy(temp, real, counter);
                temp = real;
            }

            _depends = temp;
        }

       
        
        /// <summary>
        /// Adds only the direct dependencies, not theirs, and then adds this bundle last; how
        /// duplicates are handled depends on the collection passed in.
        /// </summary>
        public void FindRelatedBundleData(ICollection<Asset_Bundle> to)
        {
            ensure_depends();
            for (var i = 0; i < _depends.Length; i++)
            {
                to.Add(_depends[i]);
            }

            to.Add(this);
        }

        public void AddListener(Action<Asset_Bundle, LoadResult> loadedAction)
        {
            _events.AddListener(loadedAction);
        }

        public void RemoveListener(Action<Asset_Bundle, LoadResult> loadedAction)
        {
            _events.RemoveListener(loadedAction);
        }

        public void Load()
        {
            Load(false);
        }

        public void Load(bool startImmediatorly)
        {
            switch (_status)
            {
                // Only this state starts a request, and startImmediatorly is passed through to the
                // loader.
                case Status.Nothing:
                    _status = Status.Loading;
                    AddLoading(this);
                    var req = new Req_AssetBundle() { url = fileURL, source = this, fileSize = fileSize };
                    AssetDB.loader.Load<AssetBundle, Req_AssetBundle>(req, on_bundle_loaded, startImmediatorly);
                    break;

                // Finished states notify listeners synchronously with the stored result. A call
                // made while Loading does nothing, because on_bundle_loaded will notify later.
                case Status.Error:
                    _events.Invoke(this, LoadResult.Error);
                    break;

                case Status.Loaded:
                    _events.Invoke(this, LoadResult.OK);
                    break;
                case Status.Loading:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void on_bundle_loaded(Req_AssetBundle req)
        {
            // The bundle leaves the shared loading set whatever the result. An unexpected result
            // value throws after this removal but before the status changes.
            RemoveLoading(this);
            switch (req.result)
            {
                case LoadResult.OK:
                    _status = Status.Loaded;
                    nativeBundle = req.asset;
                    break;
                case LoadResult.Error:
                    _status = Status.Error;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(req.result), req.result, null);
            }

            _events.Invoke(this, req.result);
        }

        public bool FileCorrupted()
        {
            // This is the same hash-suffixed path that Read uses for Persist bundles.
            string path = $"{FileTools.persistentCachePath}/{file}.{hashCode}";
            var    f    = new FileInfo(path);
            // A missing file or a wrong length counts as corrupted without hashing. Only a size
            // match pays for the full FileMD5 hash, which is then compared with hashCode.
            if (!f.Exists)
            {
                return true;
            }

            if (f.Length != fileSize)
            {
                return true;
            }

            var fileMd5 = new FileMD5(path);
            return fileMd5.CalcHash() !=hashCode;
        }

        /// <summary>
        /// Remote bundles load asynchronously. Local and Persist bundles load synchronously, and
        /// Persist uses the hash-suffixed path. The result is marked Loaded only if LoadFromFile
        /// succeeded; otherwise the status is left for Load to fetch or report the bundle.
        /// </summary>
        public void Read()
        {
            // A read is refused with a warning while an asynchronous load is pending.
            if (_status == Status.Loading)
            {
                GlobalLogger.Warn($"try read loading ab {name}, status : {_status}");
                return;
            }
            if (storge == AssetStorge.Remote)
            {
                Load();
                return;
            }

            // A native bundle that is already loaded is kept, and in that case listeners are not
            // called again.
            if (!nativeBundle)
            {
                var path = fileURL;
                if (storge == AssetStorge.Persist)
                {
                    
                    path = $"{path}.{hashCode}";
                }
                nativeBundle = AssetBundle.LoadFromFile(path);
                if (nativeBundle)
                {
                    _status      = Status.Loaded;
                    _events.Invoke(this, LoadResult.OK);
                }
            }
        }

        public override void ReadBytes(AssetReadContext ctx)
        {
            var ba      = ctx.ba;
            var strings = ctx.strings;

            // The field order must match WriteBytes after its leading type int, which is not read
            // here. installVersion starts equal to the serialized version.
            version = ba.ReadLong();
            installVersion = version;
            hashCode = ctx.ba.ReadHash();
            fileSize = ba.ReadLong();
            storge   = (AssetStorge)ctx.ba.ReadInt();
            file    = ByteArrayTools.ReadString(ba, strings);
            int depCount = ba.ReadInt();
            // A zero count reuses the shared empty array instead of allocating a new one.
            if (depCount == 0)
            {
                dependencies = ZeroBuffer<string>.Buffer;
            }
            else
            {
                dependencies = new string[depCount];
                for (var i = 0; i < depCount; i++)
                {
                    dependencies[i] = ByteArrayTools.ReadString(ba, strings);
                }
            }
        }

        public override void WriteBytes(AssetWriteContext ctx)
        {
            using var ba = new ByteWriter();
            // The type tag goes first. The remaining fields follow in the order ReadBytes consumes
            // them, with strings written through the shared string pool.
            ba.WriteInt((int)type);
            ba.WriteLong(version);
            ba.WriteHash(hashCode);
            ba.WriteLong(fileSize);
            ba.WriteInt((int) storge);
            ByteArrayTools.WriteString(ba, file, ctx.stringPool);
            ba.WriteInt(dependencies.Length);
            for (int i = 0; i < dependencies.Length; i++)
            {
                ByteArrayTools.WriteString(ba, dependencies[i], ctx.stringPool);
            }
            // The finished block is handed to the sheet as one child, and the using declaration
            // disposes the writer after this.
            ctx.sheet.WriteChild(ba);
        }

        internal int refer()
        {
            return _refcount;
        }

        private enum Status
        {
            Nothing,
            Loading,
            Error,
            Loaded,
        }

        public Asset_Bundle[] GetDependencies()
        {
            ensure_depends();
            return _depends;
        }

        private class dead_loop_t
        {
            public int indend;
            public Asset_Bundle ab;
        }

        /// <summary>
        /// This static path of visited bundles is shared by all bundles. The walk uses it both to
        /// avoid revisiting a bundle and to print the chain to the log on failure.
        /// </summary>
        private static readonly List<dead_loop_t> loop_line = new List<dead_loop_t>();

        private static bool contains(Asset_Bundle ab)
        {
            foreach (var t in loop_line)
            {
                if (t.ab == ab)
                {
                    return true;
                }
            }

            return false;
        }

        void force_storage(AssetStorge val, int indent)
        {
            // A bundle already recorded in this walk is skipped, so cycles and shared dependencies
            // are each visited once.
            if (contains(this))
            {
                return;
            }

            ensure_depends();
            loop_line.Add(new dead_loop_t(){ indend = indent, ab = this});
            // More than 2000 recorded bundles aborts the walk with an exception, which ForceStorge
            // catches.
            if (loop_line.Count > 2000)
            {
                throw new Exception("dead");
            }
            SetStorageMin(val);
            foreach (var ab in _depends)
            {
                if (ab == this) continue;
                ab.force_storage(val, indent + 1);
            }
        }
        /// <summary>
        /// 设置依赖项的存储类型
        /// </summary>
        public void ForceStorge()
        {
            // Resets the shared path with this bundle at depth 0, then walks each dependency at
            // depth 1. This bundle's own storage is not changed.
            loop_line.Clear();
            loop_line.Add(new dead_loop_t(){indend = 0, ab = this});
            ensure_depends();
            try
            {
                foreach (var ab in _depends)
                {
                    if (ab == this) continue;
                    ab.force_storage(storge, 1);
                }
            }
            catch (Exception)
            {
                // On any exception, writes the recorded path to dead_loop.log in the working
                // directory and then rethrows. Each entry gives its index, indentation, depth and
                // file.
                var sb = new StringBuilder();
                sb.AppendLine($"{file} dead loop:");
                int idx = 0;
                foreach (var item in loop_line)
                {
                    sb.Append(idx.ToString());
                    GlobalLogger.AppendIndent(sb, item.indend);
                    sb.AppendFormat("{0} : {1} \r\n", item.indend, item.ab.file);
                    idx++;
                }
                File.WriteAllText("dead_loop.log", sb.ToString());
                throw;
            }
        }

        public void SetStorageMin(AssetStorge val)
        {
            // Only moves storge to a smaller enum value; an equal or larger value leaves it
            // unchanged.
            if (val < storge)
            {
                storge = val;
            }
        }

        public void CopyShader()
        {
            // There is nothing to do without a loaded bundle, and streamed scene bundles cannot
            // load assets through LoadAllAssets.
            if (!nativeBundle || nativeBundle.isStreamedSceneAssetBundle)
            {
                return;
            }
            var mats = nativeBundle.LoadAllAssets<Material>();
            for (int i = 0; i < mats.Length; i++)
            {
                if (mats[i].shader != null)
                {
                    // Re-binds each material to the shader of the same name found at runtime by
                    // Shader.Find.
                    mats[i].shader = Shader.Find(mats[i].shader.name);
                }
            }
        }
    }
}
