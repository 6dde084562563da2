/*
 * Brings hotfix files from the remote database up to date. Entries whose recorded version is
 * already equal or higher are skipped. The rest are downloaded together, and the coroutine waits
 * until every download has reported done. Each queued entry's record is updated before its
 * download starts, and AppAotLoader writes the record once this task ends.
 */
using System.Collections;
using System.Collections.Generic;
using pure.net;
using pure.utils.debug;

namespace pure.assetdb
{
    internal class AppAot_LoadAssembly : AppAotTask
    {
        private int _total;
        private int _done;
        private int _cnt_err;

        internal override IEnumerator Start()
        {
            var assetSheet = entity.remoteDB.Sheet(AssetType.Hotfix);
            var cacheMap = entity.asmRecord.assemblies;

            var notExist = new List<Asset_Hotfix>();
            foreach (var o in assetSheet.ToArray<Asset_Hotfix>())
            {
                // Example: a recorded version 5 against remote 5 is skipped. Against remote 6 it
                // is queued, and its record entry is replaced with the remote id, hash, version
                // and fileSize.
                if (cacheMap.TryGetValue(o.id, out var val) && val.version >= o.version) continue;

                notExist.Add(o);
                val = new AssemblyCache
                {
                    id = o.id, hash = o.hashCode,
                    version = o.version,
                    fileSize = o.fileSize
                };

                if (!cacheMap.ContainsKey(val.id))
                    cacheMap.Add(val.id, val);
                else
                    cacheMap[val.id] = val;
            }

            if (notExist.Count <= 0)
                yield break;

            _total = notExist.Count;

            foreach (var t in notExist)
            {
                t.storge = AssetStorge.Persist;

                load_asset(t);
            }

            // _done counts finished downloads whether or not they failed, so the loop ends even
            // when some fail. With 4 files and 1 finished, progress is 0.25.
            while (_done < _total)
            {
                progress = _done / (float)_total;
                yield return null;
            }

            isDone = true;

            if (error)
            {
                errmsg = $"load status , done {_done}, error:{_cnt_err}, total:{_total}";
            }
        }


        private void load_asset(IFileAsset o)
        {
            var re = new Req_File(o);
            var loader = re.DirectLoader();
            loader.SetThreadPolicy(LoadThreadPolicy.NonePooling);
            loader.RetryCount(3);

            loader.SetProgress((longVal, done) =>
            {
                if (!done) return;

                // Incremented with Interlocked because the done callbacks and the polling loop
                // share these counters.
                System.Threading.Interlocked.Increment(ref _done);
                if (loader.errno != 0)
                {
                    error = true;
                    System.Threading.Interlocked.Increment(ref _cnt_err);
                    GlobalLogger.Error(o.filePath + " load fail, " + loader.errmsg);
                    return;
                }

                o.storge = AssetStorge.Persist;
            });

            loader.Load();
        }
    }
}
