/*
 * Applies the screen settings from the native config node: first the target frame rate, then the
 * resolution step, which Run drains one frame at a time before a final yield.
 */
using System.Collections;
using System.Collections.Generic;
using pure.database;
using pure.native;
using pure.utils.json;
using UnityEngine;

namespace game.entry {
// 全局：屏幕适配方案
    internal class BeginTask_InitScreen : GameTask {
        protected override IEnumerator Run() {
            // Expects NativeManager.configInfo to be loaded before this task runs.
            JsonNode jo = NativeManager.configInfo;

            // 设置目标帧率
            set_framerate(jo);

            // 设置目标分辨率
            IEnumerator proc = set_resolution(jo);
            while(proc.MoveNext())
                yield return null;

            yield return null;
        }
        
        // 获取目标帧率
        private static void set_framerate(JsonNode jo) {
            // Without a FrameRate key the target stays 30; with one, the node is cast to int, so a
            // value of 60 sets 60.
            int fps = 30;
            if(jo.ContainsKey("FrameRate"))
                fps = (int)jo["FrameRate"];
            Application.targetFrameRate = fps;
        }

        private static IEnumerator set_resolution(JsonNode jo) {
            yield break;
        }
    }
}
