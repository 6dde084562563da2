/*
 * Requests a save through BridgeCallLua when the followed target enters an event area. Saves are
 * limited by a delay after enable, a minimum gap between saves and an optional maximum count.
 * Timing uses unscaled time, so changes to the time scale do not affect it. Once the maximum is
 * reached, the handler is removed from the invoker.
 */
using System;
using game.mono.area;
using game.physic;
using pure.refactor;
using UnityEngine;

namespace game.mono.mono
{
    public abstract class SaveArea_Dll : MonoBehaviour
    {
        [PropertyDescriptor("间隔时长(秒)")] public float interval = 60f;
        [PropertyDescriptor("距离进入场景(秒)")] public float toBegin = 30f;
        /// <summary>
        /// Any value of 0 or below means no limit, because the checks require max &gt; 0.
        /// </summary>
        [PropertyDescriptor("最大保存次数", "-1为无穷大")] public int max = -1;
        public EventAreaInvoke_Dll invoker;

        private float _saveTime;
        private float _begin;

        /// <summary>
        /// Not reset on re-enable, so a listener added again after the maximum keeps rejecting
        /// entries.
        /// </summary>
        [NonSerialized] private int _count = 0;

        protected void OnEnable()
        {
            if (!invoker)
            {
                invoker = GetComponent<EventAreaInvoke_Dll>();
            }

            if (Application.isPlaying)
            {
                if (invoker)
                {
                    invoker.AddListener(on_entity_in_out);
                }

                _begin = Time.unscaledTime;
            }
        }

        private void on_entity_in_out(IMovable en, bool enter)
        {
            if (en != game.manager.SceneCenter.followTarget || !enter)
            {
                return;
            }

            float spendTime = Time.unscaledTime;
            // _saveTime starts at 0, so the first save also needs interval seconds since startup.
            // Example: enabled at 100, an entry at 140 saves, and the next save needs an entry at
            // 200 or later.
            if (spendTime - _begin < toBegin
                || spendTime - _saveTime < interval)
            {
                return;
            }

            if (max > 0 && _count >= max)
            {
                return;
            }

            _saveTime = spendTime;
            lua.BridgeCallLua.SaveRecord();
            ++_count;

            if (max > 0 && _count >= max)
            {
                stop();
            }
        }

        private void stop()
        {
            if (invoker)
            {
                invoker.RemoveListener(on_entity_in_out);
            }
        }

        protected void OnDisable()
        {
            if (Application.isPlaying)
            {
                stop();
            }
        }
    }
}
