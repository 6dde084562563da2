/*
 * Holds two login nodes. One shows the preload progress bar on the Top UI layer, creating it on
 * first use and playing its show animation. The other either finishes a version rotation or asks
 * the native layer to start SDK login.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;

using pure.utils.json;

namespace game.entry
{
    class LoginNode_ShowBar : GameLoginTask
    {
        protected override IEnumerator Run()
        {
            // main.asset is cached across runs; the prefab is read and instantiated only when
            // nothing is cached yet.
            var asset = main.asset;
            IEnumerator e;
            if (asset == null)
            {
                asset = new PreloadAsset();
                e = asset.Read("Assets/Res/Prelogin/Panel_SP/PreloadPanel.prefab");
                while (e.MoveNext())
                    yield return null;
                // If no instance was created, the partly built asset is released and the task ends
                // without a bar.
                if (!asset.instance)
                {
                    asset.Destroy();
                    yield break;
                }
                main.asset = asset;
            }

            // The bar is reparented into the Top layer in local space, so it uses that layer's
            // layout.
            var layer = mediator.CanvasManager.uiGroup.GetLayerByName("Top");
            var go = asset.instance;
            go.transform.SetParent(layer.transform, false);
            pure.utils.memory.GameObjectUtils.SetActive(go,true);
            var animation = go.GetComponent<ui.UIAnimation_Dll>();
            // The animation is optional; when present, the task waits until the show animation
            // finishes.
            if(animation)
            {
                e = animation.Play(ui.UIAnimation_Dll.Mode.Show);
                while (e.MoveNext())
                    yield return null;
            }
        }
    }
    //SdkLogin
    class LoginNode_SdkLogin : GameLoginTask
    {
        protected override IEnumerator Run() {
             yield return null;
            // In reload mode the rotation callback receives main.args; otherwise a JSON reply with
            // method startLogin goes to NativeManager.OnReply.
            if (main.reload)
                VersionRotateBridge.OnRotateComplete(main.args);
            else{
                JsonObject jo = new JsonObject();
                jo.Add("method", "startLogin");
                pure.native.NativeManager.OnReply(jo);
            }
             isDone = true;
        }
    }
}
