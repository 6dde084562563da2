/*
 * Downloads in the background every file asset of the current AssetDB that is still marked Remote,
 * through one lazily created instance driven from Lua by Start, Stop and GetStatus. check rescans
 * all file asset tables whenever AssetDB.instance is a different object from the one last scanned,
 * resetting counts, sizes and the pending set. Each successful load updates the counters and drops
 * its asset from the pending set. When none remain, the DB is written through ThreadSystem.Run,
 * but only if its streamLoaded value is nonzero.
 */
using System.Collections.Generic;
using game.lua;
using pure.assetdb;
using pure.lua;
using pure.net;
using pure.utils.task;
using XLua;

namespace game.entry
{
    [LuaCallCSharp, LuaNameSpace]
    public class BackgroundLoader
    {
        private static BackgroundLoader s_instance;
        private readonly LoadQueue _queue = new (1);
        /// <summary>
        /// The pending Remote assets; an asset that fails to load stays in this set.
        /// </summary>
        private readonly HashSet<IFileAsset> _download = new ();
        private bool _running;
        private int _cntTotal = 0;
        private int _cntLoaded = 0;
        private long _sizeTotal = 0;
        private long _sizeLoaded = 0;
        private AssetDB _db;

        /// <summary>
        /// Calling Start while running does nothing. After Stop, Start queues again everything
        /// still pending.
        /// </summary>
        [LuaNameSpace]
        public static void Start()
        {
            s_instance ??= new BackgroundLoader();
            s_instance.internal_start();
        }

        [LuaNameSpace]
        public static void Stop()
        {
            s_instance?.interna_stop();
        }

        [LuaNameSpace]
        public static void GetStatus(out int cntTotal, out int cntLoad, out long sizeTotal, out long sizeLoaded)
        {
            // Creates the instance if needed and rescans first, so the figures match the current
            // AssetDB even before Start is called.
            s_instance ??= new BackgroundLoader();
            s_instance.check();
            cntTotal = s_instance._cntTotal;
            cntLoad = s_instance._cntLoaded;
            sizeLoaded = s_instance._sizeLoaded;
            sizeTotal = s_instance._sizeTotal;
        }

        private void check()
        {
            if (_db == AssetDB.instance)
            {
                return;
            }

            _db = AssetDB.instance;
            _download.Clear();
            _cntTotal = 0;
            _cntLoaded = 0;
            _sizeTotal = 0;
            _sizeLoaded = 0;

            foreach (AssetType type in AssetFactory.fileAssetTables)
            {
                AssetSheet ss = _db.Sheet(type);

                foreach (Asset a in ss)
                {
                    if (a is IFileAsset ret)
                    {
                        _cntTotal++;
                        _sizeTotal += ret.fileSize;

                        // Anything not stored Remote counts as already loaded.
                        if (ret.storge != AssetStorge.Remote)
                        {
                            _cntLoaded++;
                            _sizeLoaded += ret.fileSize;
                        }
                        else
                        {
                            _download.Add(ret);
                        }
                    }
                }
            }
        }

        private BackgroundLoader()
        {
        }

        private void internal_start()
        {
            if (_running)
            {
                return;
            }

            _running = true;
            check();

            foreach (IFileAsset a in _download)
            {
                var req = new Req_AssetFile(a, _db);
                _queue.LoadAsset(req, on_asset_load);
            }

            _queue.Start();
        }

        private void on_asset_load(Req_AssetFile req, LoadResult st)
        {
            // Errors are not counted and leave the asset pending, so it is requested again only
            // after Stop and then Start.
            if (st != LoadResult.Error)
            {
                _cntLoaded++;
                _sizeLoaded += req.fileSize;
                _download.Remove(req.asset);

                if (_download.Count == 0)
                {
                    // Once the pending set empties, the counters are set to the totals, so the
                    // final status reads complete whatever was summed per request.
                    _sizeLoaded = _sizeTotal;
                    _cntLoaded = _cntTotal;

                    ThreadSystem.Run(save_db);
                }
            }
        }

        private void save_db()
        {
            // Writes only when streamLoaded is nonzero, and clears it before writing.
            if (_db.streamLoaded != 0)
            {
                _db.streamLoaded = 0;
                _db.Write();
            }
        }

        private void interna_stop()
        {
            if (_running)
            {
                _running = false;
                _queue.ClearRequest();
            }
        }
    }
}
