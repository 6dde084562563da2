/*
 * Indexes a version-1 packed tree file and loads single trees from it on demand. Parse reads the
 * header and a table that maps each tree name's hash to a page: offset, packed size and full size.
 * TryGet and GetTrees then read a page through CppFileTools, from a project file, the asset's
 * location or an in-memory buffer depending on AssetDB.readMode. They cache the parsed TreeCore by
 * hash. Parse must run before any lookup, and the web modes also need SetPackBuffer to have
 * supplied the packed bytes.
 */
using System;
using System.Collections.Generic;
using pure.assetdb;
using pure.cpp;
using pure.refactor.serialize;
using pure.utils.mathTools;

namespace pure.database.tree
{
    /// <summary>
    /// 行为树 包, v1 version
    /// </summary>
    public class TreePackageV1 : TreePackage
    {
        /// <summary>
        /// Parse accepts only this header version.
        /// </summary>
        private const int SUPPORT_VERSION = 1;

        private Asset_Tree _asset;
        // file_hash => file_page
        private Dictionary<int, FilePage> _pages = new Dictionary<int, FilePage>();
        // file_hash => tree
        private Dictionary<int, TreeCore> _trees = new Dictionary<int, TreeCore>();
        // 加密
        private int _mask;
        // 用于web下载的buffer
        private byte[] _packedBuffer;
        // 用于pc沙盒路径package path
        private string _persit_file;
        /// 用于pc sd_table/0/
        private string _stream_file;

        public TreePackageV1(Asset_Tree a)
        {
            _asset = a;
        }

        public override void SetPackBuffer(byte[] buf)
        {
            // read_web reads its pages out of this buffer, so it must be set before any lookup in
            // the web modes.
            _packedBuffer = buf;
        }

        public override TreePackage Parse(byte[] buffer)
        {
            var reader = new ByteReader(buffer);

            // The header is read in this order: magic, version, mask, a string that is read and
            // dropped, then a child block of page records.
            uint magic = reader.ReadUint();
            if (magic != 0xAB3FF3BA)
            {
                throw new Exception($"{_asset.file} bad magic");
            }

            int ver = reader.ReadInt();
            if (SUPPORT_VERSION != ver)
            {
                throw new Exception($"{_asset.file} ver: {ver} is not support");
            }

            // encryptMask
            _mask = reader.ReadInt();
            reader.ReadString();

            // Each record is four ints: name hash, offset, packed size and full size.
            // Dictionary.Add throws on a repeated hash, so two names with equal hashes fail the
            // whole parse.
            var childReader = reader.ReadChild();
            while (childReader.byteAvailable > 0)
            {
                var hash = childReader.ReadInt();
                var fpage = new FilePage
                {
                    offset = childReader.ReadInt(),
                    size = childReader.ReadInt(),
                    fullsize = childReader.ReadInt(),
                };
                _pages.Add(hash, fpage);
            }
            return this;
        }
        
        private string persistant_packed_path()
        {
            // Cached after the first call; the name has the form {file}.{hashCode} of the pack
            // asset.
            if (!string.IsNullOrEmpty(_persit_file)) return _persit_file;

            // Throws when the asset has no packed counterpart.
            var packAsset = _asset.GetPackAsset();
            if (packAsset == null)
            {
                throw new Exception($"{_asset.file} 's packed pair not exit");
            }
            _persit_file = $"{packAsset.file}.{packAsset.hashCode}";

            return _persit_file;
        }

        private string stream_packed_path()
        {
            if (!string.IsNullOrEmpty(_stream_file)) return _stream_file;

            var packAsset = _asset.GetPackAsset();
            if (packAsset == null)
            {
                throw new Exception($"{_asset.file} 's packed pair not exit");
            }
            _stream_file = packAsset.file;

            return _stream_file;
        }
        
        /// <summary>
        /// A name missing from the table returns false without touching storage, and a cached tree
        /// is returned without reading it again.
        /// </summary>
        public override bool TryGet(string name, out TreeCore t)
        {
            var hash = GUID.GetHashCode(name);
            t = null;
            if (!_pages.TryGetValue(hash, out var finfo))
            {
                return false;
            }

            if (_trees.TryGetValue(hash, out t))
            {
                return true;
            }
            
            // The read helpers either return true or throw, so after a table hit this caches and
            // returns true, or the exception propagates.
            if (read_tree(in finfo, name, out t))
            {
                _trees.Add(hash, t);
                return true;
            }
            return false;
        }
        
        private bool read_tree(in FilePage page, string key, out TreeCore t)
        {
            bool res;
            // AssetDataBase reads a fixed project path, AssetBundle reads from the asset's
            // location, and both web modes read the in-memory packed buffer.
            switch (AssetDB.readMode)
            {
                case AssetReadMode.AssetDataBase:
                    res = read_file_system(in page, key, out t);
                    break;
                case AssetReadMode.AssetBundle:
                {
                    res = read_assetdb(in page, key, out t);
                    break;
                }
                case AssetReadMode.Local_Web:
                case AssetReadMode.WebHttp:
                    res = read_web(in page, key, out t);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return res;
        }
        
        private bool read_web(in FilePage page, string key, out TreeCore t)
        {
            // Every page is decompressed; when the header mask is nonzero, Exor is added and the
            // mask is passed along.
            var mode = CppFileReadMode.Decompress;
            if (_mask != 0) mode = mode | CppFileReadMode.Exor;

            var pageInfo = new CppFileTools.PageInfo
            {
                size = page.size,
                offset = page.offset,
                mode = mode,
                mask = _mask
            };

            t = null;
            
            // The guard frees the native result when the method exits, including on the throws
            // below, so Bin2TreeV1.Read must finish with the buffer before then.
            using var guard = new CppBufferGuard();
            
            var errno = CppFileTools.ReadMemoryPage(_packedBuffer, in pageInfo, ref guard.result);
            if (errno != 0)
            {
                throw new Exception($"{_asset.name} -- read [{key}] fail! " +
                                    $"file:{key}, page:{pageInfo}, " +
                                    $"errno: {errno}");
            }

            // A decoded size that differs from the table's full size is treated as a failed read.
            if (guard.result.size != page.fullsize)
            {
                throw new Exception($"{key} buffer size bad: {guard.result.size}!= {page.fullsize}");
            }
            
            t = Bin2TreeV1.Read(guard.result, key);
                        
            return true;
        }
        
        private bool read_assetdb(in FilePage page, string key, out TreeCore t)
        {
            var mode = CppFileReadMode.Decompress;
            if (_mask != 0) mode = mode | CppFileReadMode.Exor;

            var pageInfo = new CppFileTools.PageInfo
            {
                size = page.size,
                offset = page.offset,
                mode = mode,
                mask = _mask
            };
            t = null;

            var package = _asset.Location();
            using var guard = new CppBufferGuard();
            
            // Local assets read the page through the asset reader using the plain pack file name,
            // and ReadAssetBlock throws on its own errors. Other storage reads a file named
            // {file}.{hashCode} under the location and checks errno here.
            if (_asset.storge == AssetStorge.Local)
            {
                var sourceFile = stream_packed_path();
                CppFileTools.ReadAssetBlock(package, sourceFile, pageInfo, ref guard.result);
            }
            else
            {
                var sourceFile = persistant_packed_path();
                // A slash is added only when the location lacks one.
                var _file = package.EndsWith("/") ? package + sourceFile : package + "/" + sourceFile;
                
                var errno = CppFileTools.ReadFileBlock(_file, pageInfo, ref guard.result);
                if (errno != 0)
                {
                    throw new Exception($"{_asset.name} -- read [{key}] fail! " +
                                        $"file:{_file}, page:{pageInfo}, " +
                                        $"errno: {errno}");
                }
            }

            if (guard.result.size != page.fullsize)
            {
                throw new Exception($"{key} buffer size bad: {guard.result.size}!= {page.fullsize}");
            }
            
            t = Bin2TreeV1.Read(guard.result, key);
            
            return true;
        }

        /// <summary>
        /// Loads every page not yet cached, then returns the cache's live value collection. The
        /// package name serves as the key because the table keeps only hashes, not tree names.
        /// </summary>
        public override IEnumerable<TreeCore> GetTrees()
        {
            foreach (var kv in _pages)
            {
                if (_trees.ContainsKey(kv.Key)) continue;

                if (read_tree(kv.Value, _asset.name, out var tree))
                {
                    _trees.Add(kv.Key, tree);
                }
            }

            return _trees.Values;
        }

        public override bool Contains(string name)
        {
            var hash = GUID.GetHashCode(name);
            // Checks only the page table, so it is true even before the tree is read.
            return _pages.ContainsKey(hash);
        }

        private bool read_file_system(in FilePage page, string key, out TreeCore t)
        {
            var mode = CppFileReadMode.Decompress;
            if (_mask != 0) mode = mode | CppFileReadMode.Exor;

            var pageInfo = new CppFileTools.PageInfo
            {
                size = page.size,
                offset = page.offset,
                mode = mode,
                mask = _mask
            };
            t = null;

            // Builds the packed file's project path from the asset file name without its
            // extension; for an asset file x.bytes this reads
            // Assets/Res/Data/Output/Tree/x_packed.bytes.
            var file = System.IO.Path.GetFileNameWithoutExtension(_asset.file);
            var package = $"Assets/Res/Data/Output/Tree/{file}_packed.bytes";
            
            using var guard = new CppBufferGuard();

            var errno = CppFileTools.ReadFileBlock(package, pageInfo, ref guard.result);
            if (errno != 0)
            {
                throw new Exception($"{_asset.name} -- read [{key}] fail! " +
                                    $"file:{package}, page:{pageInfo}, " +
                                    $"errno: {errno}");
            }

            if (guard.result.size != page.fullsize)
            {
                throw new Exception($"{key} buffer size bad: {guard.result.size}!= {page.fullsize}");
            }
            
            t = Bin2TreeV1.Read(guard.result, key);

            return true;
        }

    }
}
