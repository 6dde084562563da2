/*
 * Performs a web version switch. WebEntryReloader first rotates to the target version and then
 * runs GameLogin in reload mode with the stored args; when the version already matches, it does
 * nothing. WebEntryRotator creates a fresh LuaEnv and runs its five rotate tasks in order,
 * stopping at the first error. On success it disposes that Lua state, destroys the preload asset
 * and clears the scene-life and long-life object pools.
 */
using pure.assetdb;
using pure.native;
using pure.utils;
using pure.utils.debug;
using pure.utils.json;
using pure.lua;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;
using pure.utils.task;

namespace game.entry{
    public class WebEntryReloader : IEntryReloader , ITreeTask {
        public VersionData to {get;set;}
        public JsonNode args {get;set;}
        public int indent =>0;
        public WebEntryReloader(in VersionData v,JsonNode a){
            to = v;
            args = a;
        }
        public void Execute() {
            // Execute returns at once, and the work continues as a coroutine.
            CoroutineTask.StartCoroutine(start());
        }

        IEnumerator start(){
            using(var pt = new EntryPrint(this)){
                // A reload to the version already running skips both rotation and login.
                if(to.version != GameHotConst.current.version ){
                    var tr = rotate();
                    while(tr.MoveNext()){
                        yield return null;
                    }
                    var tl = login();
                    while(tl.MoveNext()){
                        yield return null;
                    }
                    yield break;
                }
            }
        }
        
        IEnumerator rotate(){
            WebEntryRotator x = new WebEntryRotator(to) {indent = indent + 1 };
            var tr = x.Rotate();
            while (tr.MoveNext()){
                yield return null;
            }   
            if(x.error){
                GlobalLogger.Error(x.errmsg);
                // On failure the coroutine keeps yielding forever, so the login step that follows
                // never runs.
                while(true)
                    yield return null;
            }
        }
        IEnumerator login(){
            // Login runs in reload mode with the rotation args.
            GameLogin x = new GameLogin() { reload = true ,args = args}; 
            var tl = x.Start();
            while (tl.MoveNext())
            {
                yield return null;
            }   
            if(x.error){
                GlobalLogger.Error(x.errmsg);
                while(true)
                    yield return null;
            }
        }
    }

    public class WebEntryRotator{
        internal VersionData to;
        public int indent {get;set;}
        public bool error { get;private set;}
        public string errmsg { get;private set;}
        public WebEntryRotator(VersionData v){
            to = v;
        }

        internal PreloadAsset asset;
        internal XLua.LuaEnv luaState;
        
        /// <summary>
        /// Without a live preload instance, the result is LoginBar_None. With a Lua name, the
        /// module keyed by GetLuaKey is required as ILuaBar and wrapped in LoginBar_XLua, and any
        /// exception falls back to LoginBar_Simple. An empty Lua name also gives LoginBar_Simple.
        /// </summary>
        internal ILoginBar GetLuaBar(string sub,string lua){
            if (asset==null||!asset.instance) {
                return new LoginBar_None();
            }
            pure.utils.memory.GameObjectUtils.SetActive(asset.instance, true);
            if(!string.IsNullOrEmpty(lua)){
                lua = LuaManager.GetLuaKey(lua);
                try{
                    var f = luaState.Require<game.mediator.ILuaBar>(lua,"chunk");
                    return new LoginBar_XLua(asset.instance, sub, f);
                }catch(Exception){
                    return new LoginBar_Simple(asset.instance, sub);
                }
            }
            return new LoginBar_Simple(asset.instance, sub);
        }

        IEnumerable<GameTask> get_task(){
            return new GameTask[]{
                new WebRotate_CleanUp(){ctx  = this},
                new WebRotate_Init(){ctx = this},
                new WebRotate_ShowBar(){ctx = this},
                new WebRotate_LoadDB() { ctx = this },
                new WebRotate_Final() { ctx = this },
            };
        }
        public IEnumerator Rotate() {
            // The rotation works in its own LuaEnv, which is disposed after the tasks finish.
            luaState = LuaManager.Initialize(new XLua.LuaEnv());
            using(var pt = new EntryPrint(this)){
                var tasks = get_task();
                var task = run_task(tasks);
                while(task.MoveNext()){
                    yield return null;
                }
                if(error){
                    Debug.LogError("rotate error: " + errmsg);
                    while(true)
                        yield return null;
                }
            }
            // Cleanup is reached only on success, because the error branch above never exits.
            luaState.Dispose();
            if (asset != null)
            {
                asset.Destroy(); asset = null;
            }
            // Pooled objects with scene and long lifetimes are cleared once the rotation has
            // finished.
            pure.utils.memory.GameObjectPool.ClearPool(pure.utils.memory.LifeMode.SceneLife); 
            pure.utils.memory.GameObjectPool.ClearPool(pure.utils.memory.LifeMode.LongLife);
        }
        IEnumerator run_task(IEnumerable<GameTask> tasks){
            foreach(var t in tasks){
                // Each task is indented one deeper than the rotator; the first task that reports
                // an error stops the loop, and its message becomes the rotator's errmsg.
                t.indent = indent + 1;
                var tt = t.Execute();
                while(tt.MoveNext())
                    yield return null;
                if (t.error){
                    error = true;
                    errmsg = t.errmsg;
                    break;
                }
            }
        }
    }
}
