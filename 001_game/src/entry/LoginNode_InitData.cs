/*
 * Runs the Lua data initialiser on a ThreadSystem job while the main thread shows a kept-open
 * progress bar, with Lua ticking paused for the whole wait.
 */
using System;
using System.Collections;
using pure.assetdb;
using pure.database;
using pure.lua;
using pure.utils.task;
using UnityEngine;
using XLua;

namespace game.entry {
// 游戏登录入口 lua层初始化数据
    internal class LoginNode_InitData : GameLoginTask {
        private const float duration = 5f;
        private const string sub = "sub_0";
        private const string lua = "Bar_InitData";

        protected override IEnumerator Run() {
            yield return null; // 防卡
            using(new LuaTickerPause()) {
                using(ILoginBar bar = main.GetLuaBar(sub, lua).SetKeep(true)) {
                    bar.SetProgress(0, duration);
                    ThreadSystem.Run(run);
                    float start = Time.unscaledTime;
                    while(!isDone) {
                        // The bar loops rather than tracking real work: 7.2 seconds after start it
                        // shows 2.2 of 5.
                        float loaded = Mathf.Repeat(Time.unscaledTime - start, duration);
                        bar.SetProgress(loaded, duration);
                        yield return null;
                    }
                }
            }
        }
        
        /// <summary>
        /// Requires DataInitor, calls its init function, sets DataManager.dataReady and only then
        /// marks the task done; a missing module or function throws before isDone is set.
        /// </summary>
        private void run() {
            LuaTable LInit = LuaManager.Require<LuaTable>("DataInitor");
            if(LInit == null) {
                throw new Exception("DataInitor.lua lost");
            }
            
            if(!LInit.TryGet("init", out LuaFunction fun)) {
                throw new Exception("DataInitor.init lost");
            }
            
            fun.Action();
            DataManager.dataReady = true;
            LInit.Dispose();
            isDone = true;
        }
    }
}
