/*
 * Runs one login. It creates and initialises a Lua environment and publishes itself as
 * entity.login so login tasks can reach it. It then runs the login task for the current read mode,
 * keeps that task's error, clears entity.login and disposes the Lua environment. GetLuaBar builds
 * the progress panel that login steps show from the preloaded asset.
 */
using System;
using System.Collections;
using game.central;
using game.mediator;
using pure.assetdb;
using pure.lang;
using pure.lua;
using pure.utils.debug;
using pure.utils.json;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;
using XLua;
using Object = UnityEngine.Object;

namespace game.entry {
    // 游戏登录入口
    public class GameLogin : ITreeTask {
        internal bool reload;
        public int indent { get; set; }
        internal JsonNode args;
        internal PreloadAsset asset;
        internal LuaEnv luaState;
        internal bool error { get; private set; }
        internal string errmsg { get; private set; }

        // 构建登录界面的UI
        internal ILoginBar GetLuaBar(string sub, string lua) {
            // 读取自定义的UI界面
            if(asset == null || !asset.instance)
                return new LoginBar_None();

            GameObjectUtils.SetActive(asset.instance, true);
            
            ILoginBar bar;
            if(!string.IsNullOrEmpty(lua)) {
                lua = LuaManager.GetLuaKey(lua);
                try {
                    // Any exception while requiring the Lua module falls back to the plain panel,
                    // so a broken script still shows progress.
                    ILuaBar lBar = this.luaState.Require<ILuaBar>(lua, "chunk", null);
                    bar = new LoginBar_XLua(asset.instance, sub, lBar);
                }
                catch (Exception) {
                    bar = new LoginBar_Simple(asset.instance, sub);
                }
            }
            else
                return new LoginBar_Simple(asset.instance, sub);

            return bar;
        }

        public IEnumerator Start() {
            luaState = LuaManager.Initialize(new LuaEnv());

            using(new EntryPrint(this)) {
                GameEntity cen = AppCenter.entity;
                cen.login = this;
                GameTask task = EntryFactory.GetLoginTask()
                                    .GetTask(indent + 1);
                IEnumerator proc = task.Execute();
                while(proc.MoveNext())
                    yield return null;
                error = task.error;
                errmsg = task.errmsg;
                if(error)
                    GlobalLogger.Error(string.IsNullOrEmpty(errmsg) ? "<unknown>" : errmsg);

                // Cleared before the Lua environment is disposed, so GameLoginTask.main is usable
                // only while the login task runs.
                cen.login = null;
            }

            luaState.Dispose();
        }
    }
}
