/*
 * Keeps the game's asset catalog: an AssetDB holds one AssetSheet per type registered in
 * AssetFactory, a static current instance and the shared load queues. AssetDBWriter saves the
 * catalog as one compressed binary file: magic code, encoding version and version code, then a
 * string-table child and a data child. The decoder structs read it back and push each decoded
 * asset into its sheet through AssetDB.Add. Strings are pooled once and referenced from asset
 * data, so the data pass has to run before the string table is emitted. AssetFactory maps each
 * AssetType to a constructor and also lists the types that may be released periodically.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using JetBrains.Annotations;
using pure.cpp;
using pure.database;
using pure.net;
using pure.refactor.serialize;
using pure.utils.debug;
using pure.utils.events;
using pure.utils.fileTools;
using UnityEngine;

namespace pure.assetdb
{
    #region AssetDB

    /// <summary>
    /// Iterating an AssetDB yields its sheets in dictionary order; AssetDBWriter relies on this to
    /// emit one child block per sheet.
    /// </summary>
    public class AssetDB : IEnumerable<AssetSheet>
    {
        /// <summary>
        /// Passed to the foreground loader queue below, while the background queue is built with 1.
        /// </summary>
        public const int LOAD_QUAUD_COUNT = 20;

        /// <summary>
        /// Only its length is used here: the legacy decoder skips that many characters before
        /// reading the encoding number.
        /// </summary>
        public const string MAGIC_HEAD = "ver";
        /// <summary>
        /// First field of every file AssetDBWriter produces; AssetDBDecoderV3 rejects any file
        /// whose first uint differs.
        /// </summary>
        public const uint MAGIC_CODE = 0xAB4FF4BA;
        /// <summary>
        /// Written right after the magic code. The V3 decoder accepts only its own VERSION, while
        /// the legacy decoder throws for any number at or above this one.
        /// </summary>
        public const int ENCODE_VERSION = 3;
        public static AssetReadMode readMode = AssetReadMode.AssetDataBase;
        /// <summary>
        /// Set by the decoders when only some types were requested. AssetDBWriter refuses to save
        /// such a database, because the skipped sheets exist but hold no assets and would be
        /// written empty.
        /// </summary>
        public bool partRead;

 

        /// <summary>
        /// Asset_Tree.Load fetches its bytes through this shared queue.
        /// </summary>
        public static readonly LoadQueue loader = new(LOAD_QUAUD_COUNT);
        public static readonly LoadQueue background = new(1);

        /// <summary>
        /// Raised by SetInstance after the current database has been replaced.
        /// </summary>
        public static SimpleEvent onAssetManagerUpdate { get; } = new();

        public static AssetDB instance { get; private set; }
        /// <summary>
        /// Acts as a dirty counter: SaveIfDirty writes the database only when it is non-zero.
        /// </summary>
        public int streamLoaded;

        public StoragePath storage { get; private set; }
        /// <summary>
        /// Read from the file by the decoders and written back unchanged by AssetDBWriter.
        /// </summary>
        public long versionCode;
        public VersionData version { get; private set; }


        /// <summary>
        /// Does nothing when value is already current. Otherwise pending loads and the address book
        /// are cleared first, then instance is replaced, and listeners run only after the new value
        /// is in place. Passing null is accepted and leaves no current database.
        /// </summary>
        public static void SetInstance(AssetDB value)
        {
            if (instance == value)
                return;
            Asset.ClearLoading();
            AssetUtils.ResetAddressBook();
            instance = value;
            onAssetManagerUpdate?.Invoke();
        }

        /// <summary>
        /// Only sheets of the types in AssetFactory.releasable_types are touched, each releasing
        /// its assets according to life. Nothing happens when there is no current database.
        /// </summary>
        public static void FreeMemory(AssetLife life)
        {
            if (instance != null)
                foreach (var type in AssetFactory.releasable_types)
                    instance.Sheet(type).ReleaseAsset(life);
        }


        /// <summary>
        /// Same scope as FreeMemory, but each releasable sheet is asked to unload the assets it
        /// finds unused.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
            if (instance != null)
                foreach (var type in AssetFactory.releasable_types)
                    instance.Sheet(type).UnloadUnusedAssets();
        }

        /// <summary>
        /// The counter is cleared before writing, so a second call right afterwards does nothing.
        /// The file goes to the path chosen by Write().
        /// </summary>
        public static void SaveIfDirty()
        {
            if (instance != null && instance.streamLoaded != 0)
            {
                instance.streamLoaded = 0;
                instance.Write();
            }
        }


        /// <summary>
        /// Every sheet except Bundle is destroyed first, and the Bundle sheet last. The indexer on
        /// the final line needs a Bundle sheet, which the constructor always creates because Bundle
        /// is registered in AssetFactory.
        /// </summary>
        public void DestoryAssets()
        {
            foreach (var kv in _sheets)
                if (kv.Key != AssetType.Bundle)
                    kv.Value.DestoryAssets();
            _sheets[AssetType.Bundle].DestoryAssets();
        }

        #region write

       

        [PublicAPI]
        public AssetDB Write(string file)
        {
            // Throws when the database was read partially; see AssetDBWriter.Write.
            new AssetDBWriter(file, this).Write();
            return this;
        }


        /// <summary>
        /// Saves to the current bundle file path held by HotfixDll.
        /// </summary>
        public AssetDB Write()
        {
            return Write(HotfixDll.currentBundleFile);
        }


        #endregion


        #region Gettter

        public AssetDB SetVersion(VersionData value)
        {
            version = value;
            return this;
        }


        public AssetDB SetStorage(StoragePath value)
        {
            storage = value;
            return this;
        }


        #endregion


        #region Methods

        /// <summary>
        /// Keyed with AssetTypeComparer rather than the default enum comparer; entries are added
        /// only in the constructor.
        /// </summary>
        private readonly Dictionary<AssetType, AssetSheet> _sheets = new(new AssetTypeComparer());


        /// <summary>
        /// Creates an empty sheet for every type AssetFactory can construct. As a result, Sheet
        /// returns a sheet for each of those types and null for any other.
        /// </summary>
        public AssetDB()
        {
            foreach (var type in AssetFactory.GetTypes())
                _sheets.Add(type, new AssetSheet(type, this));
        }

        public AssetDB MakeCurrent()
        {
            SetInstance(this);
            return this;
        }


        public AssetSheet Sheet(AssetType type)
        {
            if (!_sheets.TryGetValue(type, out var value))
                return null;
            return value;
        }

        /// <summary>
        /// Byte sizes recorded while decoding: the string block, the data block and the whole
        /// source. AssetDBWriter uses them as reserve hints when saving again.
        /// </summary>
        public struct BufferSize
        {
            public int strings;
            public int datas;
            public int total;
        }

        public BufferSize bufferSize;

        /// <summary>
        /// Needs a sheet for type; Sheet returns null for a type without a registered creator.
        /// </summary>
        public void Add(AssetType type, Asset asset)
        {
            Sheet(type).Add(asset);
        }

        public Asset SelectOne(AssetType type, string id)
        {
            return Sheet(type).SelectOne(id);
        }

        public T SelectOne<T>(AssetType type, string id) where T : class
        {
            return Sheet(type).SelectOne<T>(id);
        }

        /// <summary>
        /// Empties the contents of every sheet but keeps the sheets themselves, so Sheet still
        /// finds them afterwards.
        /// </summary>
        public void ClearTables()
        {
            foreach (var sheet in _sheets.Values)
                sheet.Clear();
        }

        #endregion

        #region IEnumerable

        public IEnumerator<AssetSheet> GetEnumerator()
        {
            return _sheets.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Logs nothing when there is no current database.
        /// </summary>
        public static void PrintAssetStatus()
        {
            if (instance == null)
                return;

            instance.print_assetbundle_status();
        }


        /// <summary>
        /// Runs only in game mode. It lists each available bundle with its reference count, appends
        /// one block per releasable sheet, and logs the bundle count together with the summed asset
        /// count.
        /// </summary>
        private void print_assetbundle_status()
        {
            if (!AssetUtils.isGameMode)
                return;

            var sb = new StringBuilder();
            var aliveBundles = 0;
            var count = 0;
            Sheet(AssetType.Bundle).ForEach<Asset_Bundle>(o =>
            {
                if (o.available)
                {
                    sb.AppendFormat("{0}: ref : {1}\r\n", o.filePath, o.refer());
                    aliveBundles++;
                }
            });

            for (var i = 0; i < AssetFactory.releasable_types.Length; i++) print(Sheet(AssetFactory.releasable_types[i]), sb, ref count);

            Debug.Log($"Alive bundles : {aliveBundles}, asset: {count}\r\n{sb}");
        }


        /// <summary>
        /// Counts the available AddressAssets in tb and appends a header with the sheet type and
        /// that count, followed by their file names. It then adds the count to the running total.
        /// For example, two available textures add 2 to count and produce an "AssetTable Texture :
        /// 2" block.
        /// </summary>
        private static void print(AssetSheet tb, StringBuilder sb, ref int count)
        {
            var c = 0;
            var build = new StringBuilder();
            tb.ForEach<AddressAsset>(o =>
            {
                if (o.available)
                {
                    build.AppendFormat("{0}\r\n", o.file);
                    c++;
                }
            });

            sb.AppendLine();
            sb.AppendFormat("AssetTable {0} : {1}\r\n{2}", tb.type, c, build);
            count += c;
        }
    }


    /// <summary>
    /// Reads the older layout. A string child holds strings back to back with no count. A data
    /// child follows, opening with the MAGIC_HEAD characters, an encoding number and the version
    /// code, then one child per asset that starts with its type. There is no per-sheet grouping and
    /// no capacity hint.
    /// </summary>
    public struct AssetDBDecoderExpired
    {
        private AssetDB _db;
        private AssetType[] _types;
        private AssetDB.BufferSize _size;

        public AssetDBDecoderExpired(AssetDB mgt, AssetType[] ts)
        {
            _db = mgt;
            _types = ts;
            _size = new AssetDB.BufferSize();
        }

        /// <summary>
        /// A null filter accepts every type; otherwise the requested types are scanned linearly.
        /// </summary>
        private bool ok_read(AssetType a)
        {
            if (_types == null)
                return true;
            for (var i = 0; i < _types.Length; i++)
            {
                if (_types[i] == a)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Strings are read until the string child has no bytes left, so each string's list index
        /// is its position in the block.
        /// </summary>
        private void read_context(AssetReadContext ctx, IByteReader source)
        {
            var strings = new List<string>();
            var stringdb = source.ReadChild();
            _size.strings = stringdb.byteAvailable;
            while (stringdb.byteAvailable > 0)
                strings.Add(stringdb.ReadString());
            ctx.strings = strings;
            ctx.datas = source.ReadChild();
            _size.datas = ctx.datas.byteAvailable;
            ctx.datas.ReadChars(AssetDB.MAGIC_HEAD.Length);
            var readCode = ctx.datas.ReadInt();
            // Any encoding number of 3 or higher is rejected, since such files use the V3 layout.
            if (readCode >= AssetDB.ENCODE_VERSION)
                throw new Exception($"{readCode} is bad");
        }


        /// <summary>
        /// All exceptions are caught and logged, so a corrupt file leaves the database partly
        /// filled instead of propagating the error. bufferSize is stored only when decoding reaches
        /// the end.
        /// </summary>
        public void Decode(IByteReader source)
        {
            try
            {
                if (_types != null)
                    _db.partRead = true;
                source.Reset();
                _size.total = source.byteAvailable;
                var context = new AssetReadContext();
                read_context(context, source);
                var datadb = context.datas;
                _db.versionCode = datadb.ReadLong();
                while (datadb.byteAvailable > 0)
                {
                    var tableCtx = datadb.ReadChild();
                    // Entries of filtered-out types, and of types AssetFactory cannot create, are
                    // skipped. The loop stays aligned because each entry was read as its own
                    // child.
                    var idx = (AssetType)tableCtx.ReadInt();
                    if (!ok_read(idx))
                        continue;
                    // context.ba must point at this entry before ReadBytes, which reads the
                    // asset's fields from it.
                    context.ba = tableCtx;


                    var ass = AssetFactory.Create(idx);
                    if (ass == null)
                        continue;
                    ass.ReadBytes(context);
                    _db.Add(idx, ass);
                }

                _db.bufferSize = _size;
            }
            catch (Exception ex)
            {
                GlobalLogger.Error(ex);
            }
        }
    }

    /// <summary>
    /// Reads the layout AssetDBWriter produces. Unlike the legacy decoder, it throws on a bad magic
    /// code or version and does not catch errors raised while reading the data.
    /// </summary>
    public struct AssetDBDecoderV3
    {
        public const int VERSION = 3;
        private AssetDB _db;
        private AssetType[] _types;
        private AssetDB.BufferSize _size;

        public AssetDBDecoderV3(AssetDB mgt, AssetType[] ts)
        {
            _db = mgt;
            _types = ts;
            _size = new AssetDB.BufferSize();
        }

        /// <summary>
        /// The leading count only sizes the list; strings are still read until the child is empty.
        /// </summary>
        private void read_context(AssetReadContext ctx, IByteReader source)
        {
            var strings = new List<string>();
            var stringdb = source.ReadChild();
            _size.strings = stringdb.byteAvailable;
            var len = stringdb.ReadInt();
            strings.Capacity = len;

            while (stringdb.byteAvailable > 0)
                strings.Add(stringdb.ReadString());

            ctx.strings = strings;
            ctx.datas = source.ReadChild();
            _size.datas = ctx.datas.byteAvailable;
        }


        private bool ok_read(AssetType a)
        {
            if (_types == null)
                return true;
            for (var i = 0; i < _types.Length; i++)
            {
                if (_types[i] == a)
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Header fields are read in the order AssetDBWriter writes them. If either check fails,
        /// partRead is the only thing already changed on the database.
        /// </summary>
        public void Decode(IByteReader source)
        {
            if (_types != null)
                _db.partRead = true;
            source.Reset();
            _size.total = source.byteAvailable;


            var head = source.ReadUint();
            if (head != AssetDB.MAGIC_CODE)
                throw new Exception($"{head} is bad");

            var ver = source.ReadInt();
            if (ver != VERSION)
                throw new Exception($"encode version : {ver} is bad version");

            _db.versionCode = source.ReadLong();
            var context = new AssetReadContext();
            read_context(context, source);

            var datadb = context.datas;
            while (datadb.byteAvailable > 0)
            {
                var tableCtx = datadb.ReadChild();
                var idx = (AssetType)tableCtx.ReadInt();

                // A skipped sheet's whole child was already consumed by ReadChild, so the outer
                // loop stays aligned.
                if (!ok_read(idx))
                    continue;

                // This is the per-sheet size the writer stored; it pre-sizes the sheet before its
                // assets are added.
                var capcity = tableCtx.ReadInt();
                _db.Sheet(idx).Reserve(capcity);

                while (tableCtx.byteAvailable > 0)
                {
                    var assCtx = tableCtx.ReadChild();
                    // Each asset is created and added under the type read here from its own child,
                    // not under the sheet's idx.
                    var assType = (AssetType)assCtx.ReadInt();
                    context.ba = assCtx;


                    var ass = AssetFactory.Create(assType);
                    if (ass == null)
                        continue;
                    ass.ReadBytes(context);
                    _db.Add(assType, ass);
                }
            }

            _db.bufferSize = _size;
        }
    }


    /// <summary>
    /// Loads the catalog from streaming assets or from the persistent cache, decompressing it
    /// through the native file helpers. When the file cannot be read, each method returns false and
    /// leaves db null.
    /// </summary>
    public struct AssetDBReader
    {
        private const string NAME = "bundle.ver";

        public static bool ReadStream(AssetType[] sheets, out AssetDB db)
        {
            db = null;
            // The guard owns the native buffer until the method returns. The byte reader below is
            // disposed first, inside its own block, while that buffer is still alive.
            using var cc = new CppBufferGuard();
            // A non-zero return from the native read means failure.
            if (CppFileTools.ReadAsset(FileTools.streamAssetAssetsPath, NAME, CppFileReadMode.Decompress,
                    ref cc.result) != 0)
                return false;

            db = new AssetDB();

            using (var m = new UnsafeByteReader(cc.result))
            {
                new AssetDBDecoder(db, sheets).Decode(m);
            }

            // Version data is optional: if it cannot be read, the database keeps no version.
            var ver = default(VersionData);
            if (ver.ReadStream())
                db.SetVersion(ver);

            db.SetStorage(StoragePath.Stream);
            return true;
        }


        public static bool ReadStream(out AssetDB db)
        {
            return ReadStream(null, out db);
        }

        public static bool ReadCurrent(AssetType[] sheets, out AssetDB db)
        {
            // Reads the copy in the persistent cache instead of streaming assets, and marks the
            // database as Persist.
            var path = FileTools.persistentCachePath + "/" + NAME;
            db = null;
            using var cc = new CppBufferGuard();
            if (CppFileTools.ReadFile(path, CppFileReadMode.Decompress, ref cc.result) != 0)
                return false;

            db = new AssetDB();

            using (var m = new UnsafeByteReader(cc.result))
            {
                new AssetDBDecoder(db, sheets).Decode(m);
            }

            var ver = default(VersionData);
            if (ver.ReadCurrent())
                db.SetVersion(ver);

            db.SetStorage(StoragePath.Persist);
            return true;
        }


        public static bool ReadCurrent(out AssetDB db)
        {
            return ReadCurrent(null, out db);
        }
    }

    public struct AssetDBWriter
    {
        private readonly string _path;
        private readonly AssetDB _db;

        public AssetDBWriter(string path, AssetDB db)
        {
            _path = path;
            _db = db;
        }

        /// <summary>
        /// Refuses a partially read database. The reserve sizes come from the last decode and are
        /// skipped for a database that was never decoded, whose total is 0.
        /// </summary>
        public void Write()
        {
            if (_db.partRead)
                throw new Exception("can not save a part read db");
            using var stringdb = new ValuePool<string>();
            using var writer = new ByteWriter();
            using var stringWriter = new ByteWriter();
            using var dataWriter = new ByteWriter();
            if (_db.bufferSize.total > 0)
            {
                writer.Reserve(_db.bufferSize.total);
                dataWriter.Reserve(_db.bufferSize.datas);
                dataWriter.Reserve(_db.bufferSize.strings);
            }

            writer.WriteUint(AssetDB.MAGIC_CODE);
            writer.WriteInt(AssetDB.ENCODE_VERSION);
            writer.WriteLong(_db.versionCode);


            // 素材内容
            write_data(stringdb, dataWriter);
            // 字符串表
            write_string(stringdb, stringWriter);

            // The data pass above has to run first because assets add their strings to stringdb
            // while writing. Yet the string child is placed before the data child, so readers hold
            // the full table when they reach the assets.
            writer.WriteChild(stringWriter);
            writer.WriteChild(dataWriter);
            // Compresses the whole buffer; both readers open the file with the Decompress read
            // mode.
            writer.Compress();
            pure.utils.fileTools.FileTools.WriteFile(_path, writer.ToBuffer());
        }

        /// <summary>
        /// Each sheet becomes one child holding its type, its size, then one child per asset,
        /// written by the asset itself through context.sheet. A sheet with no assets still yields a
        /// child with just the two ints.
        /// </summary>
        private void write_data(ValuePool<string> stringPool, ByteWriter to)
        {
            var context = new AssetWriteContext
            {
                stringPool = stringPool
            };
            foreach (var sheet in _db)
            {
                var dataWriter = new ByteWriter();
                dataWriter.WriteInt((int)sheet.type);
                dataWriter.WriteInt(sheet.size);
                context.sheet = dataWriter;
                foreach (var asset in sheet)
                    asset.WriteBytes(context);
                to.WriteChild(dataWriter);
            }
        }

        /// <summary>
        /// Writes the count first, then the strings in pool order, so a reader that appends them in
        /// sequence gets the same index for each string.
        /// </summary>
        private static void write_string(ValuePool<string> stringPool, ByteWriter ba)
        {
            ba.WriteInt(stringPool.Count);
            for (var i = 0; i < stringPool.Count; i++)
                ba.WriteString(stringPool[i]);
        }
    }

    #endregion


    #region factroy

    /// <summary>
    /// The static constructor fills both type lists and the creator table. register uses
    /// Dictionary.Add, so registering a type twice throws during type initialization.
    /// </summary>
    public static class AssetFactory
    {
        private delegate Asset CreateCallback();

        private static Dictionary<AssetType, CreateCallback> s_create;

        /// <summary>
        ///     use for cache bundle and specify
        /// </summary>
        public static readonly AssetType[] fileAssetTables;


        static AssetFactory()
        {
            fileAssetTables = new[]
            {
                AssetType.Bundle, AssetType.Video, AssetType.Lang, AssetType.Lua, AssetType.Tree, AssetType.Machine,
                AssetType.Buffer, AssetType.Hotfix
            };
            releasable_types = new[]
            {
                AssetType.Prefab, AssetType.Material, AssetType.Texture, AssetType.Fbx,
                AssetType.Sprite, AssetType.Audio, AssetType.Animation, AssetType.UnityAsset, AssetType.Video
            };

            s_create = new Dictionary<AssetType, CreateCallback>(new AssetTypeComparer());
            // register
            register<Asset_Audio>(AssetType.Audio);
            register<Asset_Model>(AssetType.Fbx);
            register<Asset_Texture>(AssetType.Texture);
            register<Asset_Sprite>(AssetType.Sprite);
            register<Asset_Material>(AssetType.Material);
            register<Asset_Animator>(AssetType.Animator);
            register<Asset_Animation>(AssetType.Animation);
            register<Asset_Prefab>(AssetType.Prefab);
            register<Asset_Shader>(AssetType.Shader);
            register<Asset_Bundle>(AssetType.Bundle);
            register<Asset_Scene>(AssetType.Scene);
            register<Asset_UnityAsset>(AssetType.UnityAsset);
            register<Asset_Machine>(AssetType.Machine);
            register<Asset_Tree>(AssetType.Tree);
            register<Asset_Diagram>(AssetType.Diagram);
            register<Asset_Lang>(AssetType.Lang);
            register<Asset_Icon>(AssetType.Icon);
            register<Asset_Font>(AssetType.Font);
            register<Asset_Video>(AssetType.Video);
            register<Asset_Lua>(AssetType.Lua);
            register<Asset_RawVideo>(AssetType.RawVideo);
            register<Asset_Buffer>(AssetType.Buffer);
            register<Asset_SpriteAltas>(AssetType.SpriteAtlas);
            register<Asset_Hotfix>(AssetType.Hotfix);
        }

        private static void register<T>(AssetType type) where T : Asset, new()
        {
            s_create.Add(type, () => new T());
        }

        /// <summary>
        /// Returns null and logs an error for an unregistered type; both decoders skip such
        /// entries.
        /// </summary>
        public static Asset Create(AssetType type)
        {
            if (s_create.TryGetValue(type, out var func))
            {
                return func();
            }

            GlobalLogger.Error($"he given key [{type}] was not present in the dictionary!");
            return null;
        }


        /// <summary>
        /// AssetDB's constructor builds one sheet per key returned here.
        /// </summary>
        public static IEnumerable<AssetType> GetTypes()
        {
            return s_create.Keys;
        }


        /// <summary>
        ///     these type of asset will release periodic, otherwise will remaining alive, such as shader
        /// </summary>
        public static readonly AssetType[] releasable_types;
    }

    #endregion


    #region AssetBackup

    public static class AssetLoadLog
    {
        public static AssetLogPolicy policy;
        private const AssetLogPolicy LOG_OUTPUT = AssetLogPolicy.OutputLog | AssetLogPolicy.OutputFile;

        /// <summary>
        /// Needs at least one output flag in policy and the scope bit itself. For example, a policy
        /// with OutputLog and scope S gives true; a policy with S but neither output flag gives
        /// false.
        /// </summary>
        public static bool IsSupport(AssetLogPolicy scope)
        {
            return (policy & LOG_OUTPUT) != 0 && (policy & scope) != 0;
        }

        /// <summary>
        /// Builds one report listing every bundle and its dependencies. Depending on policy, it
        /// goes to the Unity log, to a file named after msg under the hotfix cache root, or both.
        /// </summary>
        public static void Log(string msg, IEnumerable<Asset_Bundle> bc, AssetLogPolicy scope)
        {
            if (!IsSupport(scope)) return;
            var sb = new StringBuilder();
            sb.AppendLine(msg);
            foreach (var t in bc)
            {
                sb.AppendLine(string.Format("{0}: storage:{1}, size:{2}, bundle:{3}", t.file, t.storge,
                    FileTools.FileSize(t.fileSize), t.nativeBundle));
                foreach (var dependency in t.dependencies)
                {
                    sb.Append("    |----");
                    sb.AppendLine(dependency);
                }
            }

            if ((policy & AssetLogPolicy.OutputLog) != 0)
                Debug.Log(sb.ToString());

            if ((policy & AssetLogPolicy.OutputFile) != 0)
                FileTools.WriteFile($"{HotfixDll.cacheRoot}/{msg}.loadLog", sb.ToString());
        }
    }

    #endregion

    #region AssetPtr

    /// <summary>
    /// Serializable reference to an asset by file path and guid.
    /// </summary>
    [Serializable]
    public class AssetPtr
    {
        public string file;
        public string guid;

        /// <summary>
        /// Converts to the file path alone; the guid is dropped.
        /// </summary>
        public static implicit operator string(AssetPtr v)
        {
            return v.file;
        }

        /// <summary>
        /// Joins file and guid with "|"; file "a" and guid "b" give "a|b".
        /// </summary>
        public string Stringfy()
        {
            return file + "|" + guid;
        }

        public AssetPtr()
        {
        }

        /// <summary>
        /// Copies both fields from another pointer.
        /// </summary>
        public AssetPtr(AssetPtr asset)
        {
            file = asset.file;
            guid = asset.guid;
        }
    }

    #endregion

    /// <summary>
    /// Shared by the decoders and Asset.ReadBytes. strings is the decoded string table, datas the
    /// whole data block, and ba the reader for the entry being read.
    /// </summary>
    public class AssetReadContext
    {
        public List<string> strings;
        public IByteReader ba;
        public IByteReader datas;

 
    }
}
