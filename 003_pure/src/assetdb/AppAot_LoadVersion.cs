/*
 * Loads the remote version and sets remoteHigh only when that version is strictly greater than
 * localVer. A load error sets remoteHigh false and leaves remoteVer untouched, so the update tasks
 * are skipped.
 */
using System.Collections;

namespace pure.assetdb
{
    internal class AppAot_LoadVersion : AppAotTask
    {
        internal override IEnumerator Start()
        {
            var loader = new VersionLoader();

            var re = loader.Load();
            while (re.MoveNext())
            {
                progress = loader.progress;
                yield return null;
            }

            isDone = true;

            if (loader.error)
            {
                entity.remoteHigh = false;
                yield break;
            }

            var localV = entity.localVer;
            var remoteV = loader.version;
            entity.remoteVer = remoteV;
            entity.remoteHigh =remoteV.version > localV.version;
        }
    }
}
