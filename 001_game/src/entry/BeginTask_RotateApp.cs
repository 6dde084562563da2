/*
 * Picks the version the app should run from the cached current version, the packaged database
 * version and a remote version file. It then either accepts that version at once or rotates the
 * app entry to it. Acceptance records the version in GameHotConst.current and writes it to the
 * current version file. A failed rotation logs the error and falls back to the packaged version.
 */
using System.Collections;
using pure.assetdb;
using pure.utils.fileTools;

namespace game.entry {
// 游戏入口轮回
    internal class BeginTask_RotateApp : GameTask {
        // 是否本地资源目录完全
        private static bool HasFullLocalCatalog() {
            // True only when the database is stored under Persist and no file asset in any file
            // table has storage other than Local; empty tables count as complete.
            AssetDB db = AssetDB.instance;
            if(db.storage != StoragePath.Persist)
                return false;
            foreach(AssetType type in AssetFactory.fileAssetTables) {
                AssetSheet list = db.Sheet(type);
                foreach(Asset asset in list) {
                    // 如果含有缺失资源
                    IFileAsset file = asset as IFileAsset;
                    if(file != null && file.storge != AssetStorge.Local)
                        return false;
                }
            }
            return true;
        }

        protected override IEnumerator Run() {
            VersionData vd;
            vd = default;
            bool valid = false;
            // 先试图获取缓存版本
            if(!vd.ReadCurrent()) {
                // valid is true only when no cached version was read; then a match with the
                // packaged version is accepted only if the local catalog is complete.
                valid = true;
                vd = AssetDB.instance.version;
            }
            
            // 如果缓存版本小于数据库版本
            if(vd.version < AssetDB.instance.version.version)
                vd = AssetDB.instance.version;

            // 再尝试从线上读取
            VersionData vdRemote;
            vdRemote = default;
            // Example: cached 3, packaged 5, remote 6 takes 6 and clears valid; unless that equals
            // the packaged version, the rotator runs.
            if(vdRemote.Read(HotfixDll.asmVersionFile) && vdRemote > vd) {
                vd = vdRemote;
                valid = false; // 补丁不需要控制
            }

            // 如果版本与包内版本相同
            if(vd.Equals(AssetDB.instance.version)) {
                // 如果文件是完全的
                if(!valid || HasFullLocalCatalog()) {
                    GameHotConst.current = vd;
                    vd.Write(HotfixDll.currentVersionFile);
                    yield break;
                }
            }

            AppEntryRotator rot = new AppEntryRotator(vd) {indent = indent + 1};
            IEnumerator proc = rot.Rotate();
            while(proc.MoveNext())
                yield return null;
            
            if(rot.error) {
                pure.utils.debug.GlobalLogger.Error(rot.errmsg);
                VersionData cvd = AssetDB.instance.version;
                GameHotConst.current = cvd;
                cvd.Write(HotfixDll.currentVersionFile);
                yield break;
            }
        }
    }
}
