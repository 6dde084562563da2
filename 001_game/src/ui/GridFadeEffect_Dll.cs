/*
 * Plays a staggered fade over every rendered cell of a pane. Each cell's delay grows with its
 * index distance from the smallest rendered index, multiplied by interval. The cells' enumerators
 * are then stepped by hand, once per frame, inside this one coroutine. When all of them have
 * ended, the callback runs.
 */
using System.Collections;
using System.Collections.Generic;
using pure.utils.memory;
using UnityEngine;

namespace game.ui
{
    /// <summary>
    /// 山海栏切换效果
    /// </summary>
    [RequireComponent(typeof(game.ui.IDataPane))]
    public abstract class GridFadeEffect_Dll : GridFadeBase
    {
        /// <summary>
        /// 每个动画的波浪时间
        /// </summary>
        public float interval;

        protected override IEnumerator DoFade(IDataPane pane, CellFade_Dll.CellInOut inout, System.Action call)
        {
            var list = pane.GetRenderItems();
            // With no rendered cells the coroutine ends at once and call is not invoked.
            if (list.Length == 0) yield break;

            var first = int.MaxValue;
            //先计算出最小的下标
            foreach (var cell in list)
            {
                if (cell.index < first)
                {
                    first = cell.index;
                }
            }

            using (var locker = default(RecycleListVO<IEnumerator>))
            {
                var temp = locker.list;
                //开启所有动画
                foreach (var cell in list)
                {
                    // Example: cells with indices 4, 5 and 6 and interval 0.1 get delays 0, 0.1
                    // and 0.2.
                    var delay = (cell.index - first) * interval;

                    var fade = cell.Fade(delay, inout);
                    //如果动画有效,加入组中
                    if (fade == null || !fade.MoveNext()) continue;
                    temp.Add(fade);
                }

                //等待所有动画执行完成
                while (true)
                {
                    var allDone = true;
                    for (int i = 0; i < temp.Count; i++)
                    {
                        var it = temp[i];
                        // Finished fades are set to null instead of being removed, so the loop's
                        // indices stay valid.
                        if (it == null) continue;
                        if (it.MoveNext())
                        {
                            allDone = false;
                            continue;
                        }

                        temp[i] = null;
                    }

                    if (allDone) break;

                    // The values the cell fades yield are never read, so each of their steps lasts
                    // exactly one frame.
                    yield return null;
                }
            }

            // Reached only after every fade ends, so stopping the coroutine early skips the
            // callback.
            call?.Invoke();
        }
    }
}
