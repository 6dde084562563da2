/*
 * Loads the entry logo prefab, keeps it on entity.startLogo, moves it into the UI Top layer and
 * waits until it has played. The wait is the length of its Animation when it has one, else a fixed
 * 2.5 seconds.
 */
using System;
using System.Collections;
using game.mediator;
using pure.utils.animation;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;

namespace game.entry {
    internal class BeginTask_ShowLogo : BeginTask {
        private const String prefab = "Assets/Res/Prelogin/Panel_SP/EnterLogo.prefab";
        private const float duration = 2.5f;

        protected override IEnumerator Run() {
            // 读取资源
            PreloadAsset asset = new PreloadAsset();
            IEnumerator proc = asset.Read(prefab);
            while(proc.MoveNext())
                yield return null;
            // If the prefab gives no instance, the asset is released and the task ends without
            // error, so startup goes on with no logo.
            if(!asset.instance) {
                asset.Destroy();
                yield break;
            }
            entity.startLogo = asset;
        
            // 移入top层
            game.ui.Layer layer = CanvasManager.uiGroup.GetLayerByName("Top");
            GameObject go = asset.instance;
            // false keeps the logo's local position, rotation and scale relative to the layer
            // rather than its world placement.
            go.transform.SetParent(layer.transform,false);
            GameObjectUtils.SetActive(go, true);
        
            // 等待播放完成
            Animation anim = go.GetComponent<Animation>();
            if(anim) {
                proc = anim.PlayProcess(PlayMode.StopAll);
                while(proc.MoveNext())
                    yield return null;
            }
            else {
                proc = CoroutineTask.Delay(duration);
                while(proc.MoveNext())
                    yield return null;
            }

            isDone = true;
        }
    }
}
