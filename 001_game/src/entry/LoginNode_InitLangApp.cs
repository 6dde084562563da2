/*
 * Initialises the UI language on a ThreadSystem job. It finds the language asset for the
 * configured language, falling back to en_us, reads it if needed and then hands the Lua state to
 * XLang.
 */
using System;
using System.Collections;
using pure.assetdb;
using pure.lang;
using pure.lua;
using pure.utils.debug;
using pure.utils.task;
using XLua;

namespace game.entry {
// 游戏登录入口 本地语言初始化
    internal class LoginNode_InitLangApp : GameTask {
        protected override IEnumerator Run() {
            ThreadSystem.Run(() => {
                start();
                this.isDone = true;
            });

            while(!this.isDone)
                yield return null;
        }

        // 初始化语言环境
        private static void start() {
            // 获取要求本地语言类型
            String lang = XLang.GetLangSetting();
            Asset_Lang asset = get_asset(ref lang);
            // lang already holds en_us here when the configured language had no asset, so the
            // logged path names the fallback; the job still marks the task done.
            if(asset == null) {
                GlobalLogger.Error("Assets/Res/Lang/" + lang + "/data.bytes is lost");
                return;
            }
            
            if(!asset.available) {
                asset.lang = lang;
                asset.Read();
            }
            
            init_lualang();
        }

        private static Asset_Lang get_asset(ref String lang) {
            string uiFile = XLang.GetUIFile(lang);
            string id = Asset_Lang.FileToID(uiFile);
            Asset_Lang asset = AssetDB.instance.SelectOne<Asset_Lang>(AssetType.Lang, id);

            if(asset != null)
                return asset;

            // ref lets the fallback name reach start, so start logs and assigns the language
            // actually found.
            lang = "en_us";
            uiFile = XLang.GetUIFile(lang);
            id = Asset_Lang.FileToID(uiFile);
            asset = AssetDB.instance.SelectOne<Asset_Lang>(AssetType.Lang, id);

            return asset;
        }
        
        private static void init_lualang() {
            // 这里保存lua访问语言文件的途径
            XLang.CallLang(LuaManager.luaState);
        }
    }
}
