/*
 * Defines the individual loading nodes that the login pipeline composes: shaders, Lua files,
 * language, trees, machines, the panel mediator, sensitive words, style and the entrance prefab.
 * Most loaders come in two variants. The App variant does its work on a ThreadSystem worker, and
 * its coroutine polls the isDone flag that the worker sets. The Web variant does the same work
 * inside the coroutine by draining asset Load enumerators or loader requests one frame at a time.
 * Progress, error and errmsg are the task fields that parent tasks read.
 */
using UnityEngine;
using XLua;
using System.Collections.Generic;
using System.Collections;
using System;

//loader
using pure.assetdb;
using pure.utils;

//loginstep
using pure.lua;
using pure.lang;
using pure.native;
using pure.net;

using pure.utils.task;
using pure.utils.json;
using pure.utils.debug;

namespace game.entry
{
    //资源文件加载**************************************************
    //加载 shader
    class LoginNode_InitShader : GameTask
    {
        /// <summary>
        /// Bundle path looked up in AssetDB under AssetType.Bundle.
        /// </summary>
        internal string file = "shader/shaders.ab";
        /// <summary>
        /// When false, the task ends as soon as the bundle is available; when true, every shader in
        /// it is also loaded and registered in ShaderCollection.
        /// </summary>
        internal bool warmUp = false;
        protected override IEnumerator Run()
        {
            var ab = AssetDB.instance.SelectOne<Asset_Bundle>(AssetType.Bundle,file);
            // keepForever and Use are applied before the availability check, so they take effect
            // even when the bundle was already loaded.
            ab.keepForever = true;
            ab.Use();
            if(!ab.available){
                ab.Load(true);
                while(!ab.available)
                    yield return null;
            }
            if(!warmUp)
            {
                isDone = true;
                yield break;
            }
            // ShaderCollection.Add only appends, so clearing first keeps a second warm-up from
            // duplicating entries.
            ShaderCollection.Clear();
            var bundle = ab.nativeBundle;
            var aysnc = bundle.LoadAllAssetsAsync<Shader>();
            while (!aysnc.isDone)
                yield return null;
            foreach (var o in aysnc.allAssets)
            {
                var s = o as Shader;
                // Unity's implicit bool rejects destroyed objects as well as plain null.
                if (s && s!= null)
                {
                    // The stored shader is the one Shader.Find resolves by name, and
                    // ShaderCollection.Find later matches on that same name.
                    ShaderCollection.Add(Shader.Find(s.name));
                }
            }
        }
    }

    //负责加载AssetDB进入的luafile
    class LoginNode_InitLuaFile : GameTask
    {
        protected override IEnumerator Run()
        {
            // Lua files must be loaded before LoginNode_InitLua requires the xlang module, which
            // is why the step lists put this node first.
            var e = LuaManager.LoadFile();
            while (e.MoveNext())
                yield return null;
            isDone = true;
        }
    }
    
    //读取Lua的数据
    class LoginNode_InitLua : GameLoginTask
    {
        protected override IEnumerator Run()
        {
            // Waits one frame, then requires the xlang chunk and calls its init function with the
            // current language setting.
            yield return null;
            string lang = XLang.GetLangSetting();
            main.luaState.Require<LuaTable>("xlang","chunk",null).Get<LuaFunction>("init").Action<string>(lang); 
        }
    }

    class LoginNode_InitLangWeb : GameTask
    {
        /// <summary>
        /// Resolves the UI language asset for lang; if none is registered, it falls back to en_us
        /// and rewrites lang through the ref parameter so the caller logs and records the language
        /// actually used.
        /// </summary>
        static Asset_Lang get_asset(ref string lang)
        {
            var id = Asset_Lang.FileToID(XLang.GetUIFile(lang));
            var asset = AssetDB.instance.SelectOne<Asset_Lang>(AssetType.Lang,id);
            if(asset!=null)
                return asset;
            lang = "en_us";
            id = Asset_Lang.FileToID(XLang.GetUIFile(lang));
            return AssetDB.instance.SelectOne<Asset_Lang>(AssetType.Lang,id);
        }
        protected override IEnumerator Run()
        {
            string lang = XLang.GetLangSetting();
            var asset = get_asset(ref lang);
            // Null only when neither the requested language nor en_us has an asset, and then the
            // logged name is en_us.
            if(asset == null )
            {
                GlobalLogger.Error("Assets/Res/Lang/"+ lang + "/data.bytes is lost");
                yield break;
            }
            // The bytes request is built from the asset, passed through the shared AssetDB loader
            // and polled until it is done.
            Req_Bytes req = Req_Bytes.From(asset);
            req = AssetDB.loader.Load<Req_Bytes>(req, true);
            while (!req.isDone)
                yield return null;
            if (req.error)
            {
                GlobalLogger.Error("load lang " + lang + " fail");
                yield break;
            }
            // Records the resolved language, which differs from the setting after a fallback.
            asset.lang = lang;
            // The file is zipped, so it is unzipped before parsing, and the parsed table is then
            // pushed into the Lua state.
            XLang.Parse(lang,pure.refactor.serialize.ByteArrayTools.UnZip(req.asset));
            XLang.CallLang(LuaManager.luaState);
        }
    }

    //加载tree
    class LoginNode_InitTreeApp : GameTask{
        protected override IEnumerator Run()
        {
            // The worker sets isDone at the end of start, which ends the polling loop below.
            ThreadSystem.Run(start);
            while (!isDone)
                yield return null;
        }

        private void start()
        {
            var trees = AssetDB.instance.Sheet(AssetType.Tree).ToArray<Asset_Tree>();
            for(int i = 0, n = trees.Length; i < n; i++)
            {
                var asset = trees[i];
                // Packed files are skipped, and so are trees that are already available, so a
                // second run reads only the ones still missing.
                if (asset.isPackedFile || asset.available)
                    continue;
                asset.Read();
                // Progress is set after reading item i to i/n; with 4 trees it reads 0, 0.25, 0.5,
                // 0.75 and does not reach 1 inside the loop.
                progress = i / (float)n;
            }
            isDone = true;
        }
    }
    class LoginNode_InitTreeWeb : GameTask
    {
        protected override IEnumerator Run()
        {
            // Unlike the App variant, this skips only packed files and calls Load even for trees
            // that are already available.
            var trees = AssetDB.instance.Sheet(AssetType.Tree).ToArray<Asset_Tree>();
            for (int i = 0, n = trees.Length; i < n; i++)
            {
                var asset = trees[i];
                if (asset.isPackedFile)
                    continue;
                var e = asset.Load();
                while (e.MoveNext())
                {
                    // Progress is refreshed on every frame while tree i is still loading.
                    progress = i / (float)n;
                    yield return null;
                }
            }
            isDone = true;
        }
    }

    //加载item
    class LoginNode_InitMachineApp : GameTask
    {
        protected override IEnumerator Run()
        {
            ThreadSystem.Run(start);
            while (!isDone)
                yield return null;
        }
        private void start()
        {
            // The set drops a machine that the sheet yields more than once.
            HashSet<Asset_Machine> todoSet = new HashSet<Asset_Machine>();
            foreach (var i in AssetDB.instance.Sheet(AssetType.Machine)){
                var m = i as Asset_Machine;
                // Skips entries that are not Asset_Machine and any whose file path contains
                // "login" in any letter case.
                if (m == null || i.file.ToLower().Contains("login"))
                    continue;
                todoSet.Add(m);
            }
            // Nothing to read, so the task finishes at once.
            if(todoSet.Count == 0)
            {
                isDone = true;
                return;
            }
            int count = 0;
            foreach(var i in todoSet)
            {
                i.Read();
                // Progress is computed before the increment, so the first machine reports 0 and
                // the last reports (count-1)/count.
                progress = count / (float)todoSet.Count;
                ++count;
            }
            isDone = true;
        }
    }
    class LoginNode_InitMachineWeb : GameTask
    {

        protected override IEnumerator Run()
        {
            HashSet<Asset_Machine> todoSet = new HashSet<Asset_Machine>();
            foreach (var i in AssetDB.instance.Sheet(AssetType.Machine))
            {
                var m = i as Asset_Machine;
                if (m == null || i.file.ToLower().Contains("login"))
                    continue;
                todoSet.Add(m);
            }
            if (todoSet.Count == 0)
                yield break;
            int cnt = 0;
            foreach (var i in todoSet)
            {
                // Each machine's Load enumerator is drained on the main coroutine; progress moves
                // only between machines.
                var e = i.Load();
                while(e.MoveNext())
                    yield return null;
                progress = cnt / (float)todoSet.Count;
                ++cnt;
            }
            isDone = true;
        }
    }

    //载入medatir
    class LoginNode_InitMediatorApp : GameTask
    {
        /// <summary>
        /// Assigned by Run on the main thread before the worker starts, then read and destroyed by
        /// start on the worker.
        /// </summary>
        private Asset_Tree _asset;
        const string  FILE = "Assets/Res/Data/Output/Tree/PanelManager.bytes";
        protected override IEnumerator Run() {
            var id = Asset_Tree.FileToID(FILE);
            _asset = AssetDB.instance.SelectOne<Asset_Tree>(AssetType.Tree, id);
            if (_asset == null)
            {
                errmsg = "panel tree " + id + " lost";
                error = true;
                isDone = true;
                yield break;
            }
            // Cleared before parsing so that panel roots from an earlier run are dropped.
            mediator.PanelManager.Clear();
            ThreadSystem.Run(start);
            while (!isDone)
                yield return null;
        }

        private void start()
        {
            // Read is skipped when the asset has already finished.
            if (!_asset.isDone)
                _asset.Read();
            if (_asset.error) {
                errmsg = _asset.id + " parse error";
                error= true;
                isDone = true;
                return;
            }
            // Only PanelSetting_Root trees are fed to ParseRoot; other tree types are ignored.
            foreach (var i in _asset.GetTrees())
            {
                if (i is mediator.setting.PanelSetting_Root x)
                    mediator.PanelManager.ParseRoot(x);
            }
            // The asset is released after parsing; the parsed settings live on in PanelManager.
            _asset.Destory();
            isDone = true;
        }
    }
    class LoginNode_InitMediatorWeb : GameTask
    {
        private Asset_Tree _asset;
        const string  FILE = "Assets/Res/Data/Output/Tree/PanelManager.bytes";
        protected override IEnumerator Run() {
            string id = Asset_Tree.FileToID(FILE);
            _asset = AssetDB.instance.SelectOne<Asset_Tree>(AssetType.Tree, id);
            if (_asset == null)
            {
                errmsg = "panel tree " + id + " lost";
                error = true;
                isDone = true;
                yield break;
            }
            mediator.PanelManager.Clear();
            // The web path drains Load on the coroutine instead of calling Read on a worker
            // thread.
            var e = _asset.Load();
            while (e.MoveNext())
                yield return null;
            foreach (var i in _asset.GetTrees())
            {
                if (i is mediator.setting.PanelSetting_Root x)
                    mediator.PanelManager.ParseRoot(x);
            }
            _asset.Destory();
            isDone = true;
        }
    }

    //加载Sensitive
    class LoginNode_InitSensitiveApp : GameTask
    {
        protected override IEnumerator Run()
        {
            ThreadSystem.Run(start);
            while (!isDone)
                yield return null;
        }
        private void start()
        {
            string lang = XLang.GetLangSetting();
            // A language setting that contains "zh" in any case, for example "zh_cn", is replaced
            // with en_us for the sensitive-word file; other settings keep their own file.
            if (lang.ToLower().Contains("zh"))
                lang = "en_us";
            // Loads by file path; the web variant loads the same data from bytes.
            pure.cpp.CppSensitive.Load(XLang.GetSenstivieFile(lang),true);
            isDone = true;
        }
    }
    class LoginNode_InitSensitiveWeb : GameTask
    {
        protected override IEnumerator Run()
        {
            string lang = XLang.GetLangSetting();
            if (lang.ToLower().Contains("zh"))
                lang = "en_us";
            string file = XLang.GetSenstivieFile(lang);
            var id = Asset_Lang.FileToID(file);
            var asset = AssetDB.instance.SelectOne<Asset_Lang>(AssetType.Lang,id);
            // The web path needs the file registered as a Lang asset; without it the task logs and
            // ends.
            if(asset==null)
            {
                Debug.LogError(file + " is not asset buffer");
                yield break;
            }
            Req_Bytes req = Req_Bytes.From(asset);
            req = AssetDB.loader.Load<Req_Bytes>(req, true);
            while (!req.isDone)
                yield return null;
            if(req.error)
            {
                Debug.LogError("load " + file + " fail");
                yield break;
            }
            // The downloaded bytes are handed straight to the native sensitive-word loader.
            pure.cpp.CppSensitive.Load(req.asset,true);
            isDone = true;
        }
    }
    //****************************************
    //加载UI
    class LoginNode_InitStyle : GameTask
    {
        const string lua = "Bar_InitStyle";
        const string file = "prefab/ui/style.ab";
        const string sub = "sub_0";
        protected override IEnumerator Run() {

            yield return null;
            if (AssetDB.readMode == AssetReadMode.AssetDataBase)
                yield break;
        }
    }
    //设置入口
    class LoginNode_OpenEntrance : GameTask
    {

        protected override IEnumerator Run() {

            // The entrance is created only when the entity has none, so a reload keeps the
            // existing object.
            if (!entity.entrance)
            {
                var args = entity.args;
                if (string.IsNullOrEmpty(args.entrance))
                {
                    yield return null;
                }
                PrefabLoader loader = new PrefabLoader();
                EntryMonitor.Log("loading args.prefab" + args.entrance);
                // The prefab is loaded with scene lifetime.
                var e = loader.Read(args.entrance, AssetLife.SceneLife);
                while (e.MoveNext())
                    yield return null;
                if (!loader.prefab)
                {
                    Debug.LogWarning(args.entrance + " load fail");
                    yield break;
                }
                EntryMonitor.Log(string.Format("loading args.prefab{0} done", loader.prefab), loader.prefab);
                var go = GameObject.Instantiate(loader.prefab);
                // The object is marked persistent while it is still a root, then parented under
                // args.root with worldPositionStays false so that it takes the parent's local
                // space.
                GameObject.DontDestroyOnLoad(go);
                go.transform.SetParent(args.root.transform, false);
                pure.utils.memory.GameObjectUtils.SetActive(go, true);
                // Stored on the entity, which is what makes later runs skip creation.
                entity.entrance = go;
                EntryMonitor.Log(string.Format("create new entrance {0} done", go), go);
            }
        }
    }
}
