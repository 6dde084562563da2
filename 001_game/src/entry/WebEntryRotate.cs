/*
 * Web-build steps of a version rotation, each a GameTask coroutine that reads the shared
 * WebEntryRotator held in ctx. One step loads the Lua files and starts the xlang module with the
 * language setting. Another shows the progress bar prefab on the Top layer and keeps it on
 * ctx.asset. Another downloads bundle.ver of ctx.to and makes its decoded catalogue the live one,
 * and the last collects garbage and records ctx.to as current. Nested enumerators are stepped by
 * hand, one step per frame.
 */
using System.Collections;
using game.mediator;
using game.ui;
using pure.assetdb;
using pure.lang;
using pure.lua;
using pure.net;
using pure.utils.memory;
using UnityEngine;
using XLua;

namespace game.entry
{
    /// <summary>
    /// Steps of WebEntryRotator. The web build has no file cache, so the new catalogue is
    /// downloaded into memory and becomes the live one as soon as it is decoded.
    /// </summary>
    internal abstract class WebRotateTask : GameTask
    {
        internal WebEntryRotator ctx;
    }

    /// <summary>
    /// The app's clean-up, which reads nothing of its rotator; ctx only takes the web rotator the
    /// task list hands every step.
    /// </summary>
    internal class WebRotate_CleanUp : AppRotate_CleanUp
    {
        /// <summary>
        /// The new modifier hides the base field of the same name, so code reading ctx through the
        /// base type sees the base field, not this one.
        /// </summary>
        internal new WebEntryRotator ctx;
    }

    internal class WebRotate_Init : WebRotateTask
    {
        protected override IEnumerator Run()
        {
            yield return null;
            // The loader is stepped here one move per frame; xlang's init is called only after it
            // is exhausted.
            var e = LuaManager.LoadFile();
            while (e.MoveNext()) yield return null;
            string lang = XLang.GetLangSetting();
            ctx.luaState.Require<LuaTable>("xlang").Get<LuaFunction>("init").Action(lang);
        }
    }

    internal class WebRotate_ShowBar : WebRotateTask
    {
        protected override IEnumerator Run()
        {
            var asset = new PreloadAsset();
            var e = asset.Read("Assets/Res/Prelogin/Panel_SP/PreloadPanel.prefab");
            while (e.MoveNext()) yield return null;

            // A prefab that gave no instance is destroyed and the step ends with no error set,
            // leaving ctx.asset unset.
            if (!asset.instance)
            {
                asset.Destroy();
                yield break;
            }

            ctx.asset = asset;
            var layer = CanvasManager.uiGroup.GetLayerByName("Top");
            GameObject go = asset.instance;
            go.name = "version_rotate_bar";
            // Passing false keeps the prefab's local layout under the layer instead of its world
            // placement.
            go.transform.SetParent(layer.transform, false);
            GameObjectUtils.SetActive(go, true);

            // The show animation is optional; without it the bar simply appears.
            var anim = go.GetComponent<UIAnimation_Dll>();
            if (anim)
            {
                var a = anim.Play(UIAnimation_Dll.Mode.Show);
                while (a.MoveNext()) yield return null;
            }
        }
    }

    internal class WebRotate_LoadDB : WebRotateTask
    {
        protected override IEnumerator Run()
        {
            string file = ctx.to.directory + "/bundle.ver";
            var req = new Req_Bytes()
            {
                url = RemoteAssetSite.ResourceRoot + "/" + file,
                fileSize = 1000,
                mode = LoadMode.LoadCache,
                storage = RemoteAssetSite.GetStorage(),
            };
            // The storage may be absent, in which case no version or name is set on it.
            if (req.storage != null)
            {
                req.storage.SetVersion(ctx.to.version).SetName(RemoteAssetSite.ObjectName(file));
            }

            req = AssetDB.loader.Load(req, true);
            // The using block disposes the bar as soon as the download loop ends.
            using (ILoginBar bar = ctx.GetLuaBar("sub_2", "Bar_AbDownloadVideo").SetKeep(false).SetVersion(ctx.to).SetPhase(1))
            {
                while (!req.isDone)
                {
                    var max = req.totalValue;
                    // A total of zero or less, as before the size is known, is replaced by 100, so
                    // the division never uses zero or a negative total.
                    if (max <= 0)
                    {
                        max = 100;
                    }
                    progress = req.currentValue / max;
                    bar.SetProgress(req.currentValue, max);
                    yield return null;
                }
            }

            // The task is marked done before the error check, so it finishes whether or not the
            // download failed.
            isDone = true;
            if (req.error)
            {
                error = true;
                errmsg = $"load bundle {ctx.to} fail";
                yield break;
            }

            // The catalogue becomes live only after decoding returns; if decoding throws,
            // SetInstance is never reached.
            var db = new AssetDB();
            db.SetVersion(ctx.to);
            new AssetDBDecoder(db).Decode(req.asset);
            AssetDB.SetInstance(db);
        }
    }

    internal class WebRotate_Final : WebRotateTask
    {
        protected override IEnumerator Run()
        {
            yield return null;
            LuaManager.GC();
            System.GC.Collect();
            // The new version is recorded last, after both collections.
            GameHotConst.current = ctx.to;
        }
    }
}
