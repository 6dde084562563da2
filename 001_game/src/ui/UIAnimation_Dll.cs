/*
 * Plays per-mode legacy Animation clips on a UI element and can wait for child elements to finish
 * theirs. Play(mode) runs a self phase, then a child wait phase, then a final stop, and the caller
 * must drive the returned iterator. _mode is the busy marker: it holds the playing mode during the
 * self phase and is reset to Nothing when Play ends or the component is disabled. Parents poll it
 * to know when a child is done. CollectInfo fills the Animation and children references for the
 * inspector.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using pure.refactor;
using pure.utils.animation;
using UnityEngine;

namespace game.ui
{
    /// <summary>
    /// One entry per mode; duration is the minimum length of the self phase in unscaled seconds.
    /// </summary>
    [Serializable]
    public class UIAnimUnit
    {
        public UIAnimation_Dll.Mode mode;

        public AnimationClip clip;

        public float duration = 0.5f;
    }

    public abstract class UIAnimation_Dll : MonoBehaviour
    {
        [Flags]
        public enum Type
        {
            [Description("检查子节点动画")]
            DetectChild = 1 << 0,

            [Description("自身有动画")]
            SelfAnim = 1 << 1,
        }


        public enum Mode
        {
            Show = 0,
            Hide = 1,
            Pause = 2,
            Resume = 3,
            EnterScreen = 4,
            ExistScreen = 5,
            Nothing = 6
        }

        [EnumFlag]
        public Type type = Type.SelfAnim;

        [SerializeField]
        public UIAnimUnit[] units = new UIAnimUnit[0];

        [SerializeField]
        Animation _animation;

        [SerializeField]
        UIAnimation_Dll[] _children;

        [NonSerialized]
        Mode _mode = Mode.Nothing;//动画处于哪个模式，空闲还是工作

        /// <summary>
        /// With several units for one mode, this and tryget_unit both settle on the first.
        /// </summary>
        public bool Contains(Mode mode)
        {
            for (int i = 0; i < units.Length; i++)
            {
                if (units[i].mode == mode) return true;
            }
            return false;
        }

        public IEnumerator Play(Mode mode)
        {
            _mode = Mode.Nothing;
            //播放动画
            var e = process_self(mode);
            while (e.MoveNext()) yield return null;
            //等待子动画播放完成
            e = process_child();
            while (e.MoveNext()) yield return null;
            //播放动画完成
            _mode = Mode.Nothing;
            //停止动画
            stop_animation();
        }

        IEnumerator process_self(Mode mode)
        {
            if ((type & Type.SelfAnim) == 0) yield break;
            if (!_animation) yield break;
            if (!tryget_unit(mode, out UIAnimUnit unit)) yield break;

            // The end time is fixed before the clip starts, so the self phase lasts roughly the
            // longer of the clip and duration. Example: duration 0.5 with a 0.3 s clip waits about
            // 0.2 s more; a 0.8 s clip needs no extra wait.
            var endTime = Time.unscaledTime + unit.duration;
            _mode = mode;
            if (unit.clip)
            {
                // These settings are written to the clip asset itself, so they carry over to every
                // other user of it.
                unit.clip.legacy = true;
                unit.clip.wrapMode = WrapMode.Once;
                var e = _animation.PlayProcess(unit.clip, PlayMode.StopAll);
                while (e.MoveNext()) yield return null;
                // Forcing the end pose, sampling it and waiting a frame leaves the last frame
                // shown before the clip is detached.
                _animation.SetNotmalizeTime(1);
                _animation.Sample();
                yield return null;
                _animation.clip = null;
            }
            while (Time.unscaledTime <= endTime)                    //时间到结束
                yield return null;
        }

        IEnumerator process_child()
        {
            if ((type & Type.DetectChild) == 0) yield break;
            if (_children == null) yield break;

            for (int i = 0; i < _children.Length; i++)
            {
                UIAnimation_Dll c = _children[i];
                // _children comes from GetComponentsInChildren, which includes this component, so
                // it must be skipped here.
                if (c == this) continue;                                //显示的时候自己节点已经播放动画了
                while (c._mode != Mode.Nothing) yield return null;      //等待子节点播放动画完成
            }
        }

        bool tryget_unit(Mode mode, out UIAnimUnit unit)
        {
            for (int i = 0; i < units.Length; i++)
            {
                if (units[i].mode == mode)
                {
                    unit = units[i];
                    return true;
                }
            }
            unit = null;
            return false;
        }

        void stop_animation()
        {
            _mode = Mode.Nothing;
            // Stop runs only while a clip is still attached; a completed self phase has already
            // detached it.
            if (_animation && _animation.clip)
            {
                _animation.Stop();
                _animation.clip = null;
            }
        }

        /// <summary>
        /// Resets _mode so parents waiting on this element stop waiting.
        /// </summary>
        protected void OnDisable()
        {
            stop_animation();
        }

        /// <summary>
        /// Auto collect data for inspector editor
        /// </summary>
        public void CollectInfo()
        {
            if ((type & Type.SelfAnim) != 0)
            {
                _animation = GetComponent<Animation>();
                if (_animation)
                {
                    _animation.wrapMode = WrapMode.Once;
                    // Keeps the component from playing on its own and makes clips run once.
                    _animation.playAutomatically = false;
                }
            }
            if ((type & Type.DetectChild) != 0)
            {
                _children = GetComponentsInChildren<UIAnimation_Dll>();
            }
            else
            {
                _children = new UIAnimation_Dll[0];
            }
        }
    }
}
