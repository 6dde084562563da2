/*
 * Sets GameHotConst.current to the packaged database version when it matches; otherwise it runs a
 * web entry rotator one indent deeper.
 */
using System.Collections;
using pure.assetdb;

namespace game.entry {
    internal class BeginTask_RotateWeb : GameTask {
        protected override IEnumerator Run() {
            VersionData vd = AssetDB.instance.version;
            if(vd.Equals(AssetDB.instance.version)) {
                GameHotConst.current = vd;
                yield break;
            }

            WebEntryRotator rot = new WebEntryRotator(vd) {indent = indent + 1};
            IEnumerator proc = rot.Rotate();
            while(proc.MoveNext())
                yield return null;

            if(!rot.error)
                yield break;
            
            // After a rotator error the message is logged and the coroutine yields forever, so
            // whatever runs this task never moves on.
            pure.utils.debug.GlobalLogger.Error(rot.errmsg);
            while(true)
                yield return null;
        }
    }
}
