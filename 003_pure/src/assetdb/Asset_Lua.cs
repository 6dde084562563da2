/*
 * Serves Lua source from a packed file. The unzipped meta asset gives a mask, the pack file name,
 * and a table of pages keyed by a hash of each module key. Load fetches the meta first and then
 * the pack itself. LoadLua hashes the key and finds its page. It reads the page from the in-memory
 * pack in WebHttp read mode, or from disk otherwise, and compiles it onto the Lua stack.
 * ParseBytes must run before any LoadLua, because the pages, the mask and the pack names come only
 * from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using pure.cpp;
using pure.database;
using pure.refactor.serialize;
using pure.utils.debug;
using pure.utils.fileTools;
using pure.utils.mathTools;
using XLua;
using LuaDLL = XLua.LuaDLL;
using pure.net;

namespace pure.assetdb
{
    /// <summary>
    /// dat文件，由Packer生成
    /// </summary>
    public sealed class Asset_Lua : DataAsset
    {
        public override AssetType type => AssetType.Lua;

        public static string metaFile
        {
            get
            {
                if (Environment.Is64BitProcess)
                {
                    return "meta64.bytes";
                }

                return "meta32.bytes";
            }
        }

        private string _packfile;
        private int    _mask;
        private string _bunker;

        private byte[] _packetBuffer;

        protected override string rawfile
        {
            get { throw new NotSupportedException("should not call"); }
        }

        /// <summary>
        /// Each entry holds the page's offset and packed size, plus the size expected after
        /// reading.
        /// </summary>
        private Dictionary<int, FilePage> _pages = new Dictionary<int, FilePage>();

        protected override void ParseBytes(byte[] bytes)
        {
            _pages.Clear();
            var buffer = new ByteReader(bytes);
            // Layout: a mask int, then a child block holding the pack name followed by four-int
            // records (hash, offset, size, full size) until the block is exhausted. A repeated
            // hash makes Dictionary.Add throw.
            _mask = buffer.ReadInt();

            var metaBuffer = buffer.ReadChild();
            _packfile = metaBuffer.ReadString();
            while (metaBuffer.byteAvailable > 0)
            {
                var hashid   = metaBuffer.ReadInt();
                var offset   = metaBuffer.ReadInt();
                var size     = metaBuffer.ReadInt();
                var fullsize = metaBuffer.ReadInt();
                var page     = new FilePage() { offset = offset, size = size, fullsize = fullsize };
                _pages.Add(hashid, page);
            }
            var ab = db.Sheet(AssetType.Lua).SelectOne<Asset_Lua>(_packfile);
            // The on-disk name is the pack name plus "." and the hashCode of that pack's entry in
            // the Lua sheet.
            _bunker = $"{_packfile}.{ab.hashCode}";
        }

        public override IEnumerator Load()
        {
            var req = Req_Bytes.From(this);
            req = AssetDB.loader.Load(req, true);
            while (!req.isDone)
            {
                yield return null;
            }

            if (req.error)
            {
                error = true;
                yield break;
            }

            // The meta must be parsed before the second request, because that request needs
            // _packfile.
            var data = ByteArrayTools.UnZip(req.asset);
            ParseBytes(data);

            // The whole pack is kept in memory for WebHttp reads; a failed fetch only sets error.
            var a = db.Sheet(AssetType.Lua).SelectOne<Asset_Lua>(_packfile);
            req = Req_Bytes.From(a);
            req = AssetDB.loader.Load(req, true);
            while (!req.isDone)
            {
                yield return null;
            }
            if (req.error)
            {
                error = true;
            }
            else
            {
                _packetBuffer = req.asset;
            }
        }

        public unsafe int LoadLua(IntPtr L, string key)
        {
            // This must produce the same hash stored as hashid in the meta records. An unknown key
            // returns -1 without touching the Lua stack.
            var luaKey = GUID.GetHashCode(key);
            if (!_pages.TryGetValue(luaKey, out var page))
            {
                return -1;
            }

            if (AssetDB.readMode == AssetReadMode.WebHttp)
            {
                return web_read_lua(L, key, page);
            }
            else
            {
                return read_lua(L, key, page);
            }
        }

        private unsafe int web_read_lua(IntPtr L, string key, FilePage page)
        {
            using CppBufferGuard buffer = new CppBufferGuard();
            // Reads the page's packed bytes at its offset, decompressed and processed in Exor mode
            // with _mask.
            var info = new CppFileTools.PageInfo()
            {
                size = page.size, offset = page.offset, mode = CppFileReadMode.Decompress | CppFileReadMode.Exor, mask = _mask,
            };
            if (_packetBuffer == null)
            {
                throw new Exception("pack file buffer is nil");
            }
 
            //使用内存读取文件方式
            var result = CppFileTools.ReadMemoryPage(_packetBuffer, info, ref buffer.result);
            if ( result !=0)
            {
                throw new Exception(string.Format("{0} -- read [{1}] fail! file:{2}, page:{3}, errno: {4}", name, key, key, info, result));
            }
            // The decoded length must equal the recorded full size.
            if (buffer.result.size != page.fullsize)
            {
                throw new Exception($"{key} buffer size bad: {buffer.result.size}!= {page.fullsize}");
            }

            var ptr = (byte*)buffer.result.ptr.ToPointer();
            // The "@" prefix makes the key the chunk name shown in Lua error messages. On failure,
            // luaL_error raises a Lua error built from the value at stack index 1 and the message
            // on top.
            if (LuaDLL.Lua.xluaL_loadbuffer(L, ptr, page.fullsize, "@" + key) != 0)
            {
                string modname = LuaDLL.Lua.lua_tostring(L, 1);
                string err     = LuaDLL.Lua.lua_tostring(L, -1);
                return LuaDLL.Lua.luaL_error(L, "error loading module " + modname + " from UnsafeReader " + err);
            }

            // On success the compiled chunk is left on the Lua stack, so one result is reported.
            return 1;
        }
        private unsafe int read_lua(IntPtr L, string key, FilePage page)
        {
            using CppBufferGuard buffer = new CppBufferGuard();
            var info = new CppFileTools.PageInfo()
            {
                size = page.size, offset = page.offset, mode = CppFileReadMode.Decompress | CppFileReadMode.Exor, mask = _mask,
            };
            // Local packs are read from the streaming root by their plain pack name. Other storage
            // uses the hash-suffixed name under the persistent cache, adding "/" only when the
            // root lacks one.
            var streamRoot = GetRootDirectory(storge);
            if (storge == AssetStorge.Local)
            {
                CppFileTools.ReadAssetBlock(streamRoot, _packfile, info, ref buffer.result);
            }
            else
            {
                var filePath = streamRoot.EndsWith("/") ? $"{streamRoot}{_bunker}" : $"{streamRoot}/{_bunker}";
                var result = CppFileTools.ReadFileBlock(filePath, info, ref buffer.result);
                if ( result !=0)
                {
                    throw new Exception(string.Format("{0} -- read [{1}] fail! file:{2}, page:{3}, errno: {4}", name, key, filePath, info, result));
                }

            }

            if (buffer.result.size != page.fullsize)
            {
                throw new Exception($"{key} buffer size bad: {buffer.result.size}!= {page.fullsize}");
            }
            var ptr = (byte*)buffer.result.ptr.ToPointer();
            if (LuaDLL.Lua.xluaL_loadbuffer(L, ptr, page.fullsize, "@" + key) != 0)
            {
                string modname = LuaDLL.Lua.lua_tostring(L, 1);
                string err     = LuaDLL.Lua.lua_tostring(L, -1);
                return LuaDLL.Lua.luaL_error(L, "error loading module " + modname + " from UnsafeReader " + err);
            }

            return 1;


        }

        protected override void OnDestroy()
        {
            // Clears only the page table; the mask, the names and the in-memory pack stay.
            _pages.Clear();
        }

       
    }
}
