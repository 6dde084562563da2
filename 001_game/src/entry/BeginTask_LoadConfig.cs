/*
 * Makes sure the remote config is loaded, stores it in NativeManager.configInfo, parses the SDK
 * site info from it and then starts AppMark. When a config is already present, the load and parse
 * are skipped and only AppMark.Start runs.
 */
using System.Collections;
using game.entry.mark;
using pure.native;
using pure.net;
using pure.utils.debug;

namespace game.entry {
// 加载sdk配置信息
    internal class BeginTask_LoadConfig : GameTask {
        // 加载配置的工作
        protected override IEnumerator Run() {
            // 先尝试加载sdkinfo配置，然后再加载configInfo文件
            if(NativeManager.configInfo == null) {
                Loader_RemoteConfig loader = new Loader_RemoteConfig() {indent = indent + 1};
                IEnumerator proc = loader.Execute();
                while(proc.MoveNext())
                    yield return null;
                if(loader.error) {
                    error = true;
                    errmsg = loader.errmsg;
                    // On a load error the task ends here, so neither parsing nor AppMark.Start
                    // happens.
                    yield break;
                }
                else
                    NativeManager.configInfo = loader.result;

                // 解析sdk信息
                RemoteAssetSite.ParseConfigInfo(loader.result);
            }
            
            AppMark.Start();
        }
    }
}
