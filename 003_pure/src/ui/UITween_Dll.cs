/*
 * UITweenData describes one tween on a RectTransform, a CanvasGroup or a UIColorGroup_Dll.
 * GetTween picks one property group from the parameter flags and builds a TweenLite that runs from
 * the current value to the target in To mode, or from the target back to the current value
 * otherwise, then applies the shared curve, ease, loop and timing settings. UITween_Dll caches its
 * object's initial state, builds a TweenGroup from all its datas when played, overriding their
 * duration and delay, and restores the cached state on disable.
 */
using System;
using pure.refactor;
using pure.utils.tween;
using pure.utils.tween.calc;
using UnityEngine;
using XLua;

namespace pure.ui
{
    [Serializable]
    [LuaCallCSharp]
    public class UITweenData
    {
        [EnumFlag] public UITweenParameter parameter = UITweenParameter.X | UITweenParameter.Y;

        public TweenTargetMode mode;
        public Vector3 vector = Vector3.zero;
        public float value = 0;
        public Color color;
        public AnimationCurve curve = null;
        public EaseType ease;
        public float duration = 0.5f;
        public bool offset = false;
        public bool useLocal = false;
        public bool useShortestPath = false;
        public float delay = 0;
        public TweenWrapMode loopType = TweenWrapMode.Loop;
        public int loop = 0;

        [NonSerialized] public RectTransform transform;
        [NonSerialized] public CanvasGroup canvasGroup;
        [NonSerialized] public UIColorGroup_Dll colorGroup;

        /// <summary>
        /// Only the first matching group is used, checked in the order position, scale, rotation,
        /// alpha, color; parameter X with Alpha gives only a position tween.
        /// </summary>
        public TweenCore GetTween()
        {
            TweenCore tween = null;
            if (IsOr(UITweenParameter.X, UITweenParameter.Y))
            {
                tween = GetPosition();
            }
            else if (IsOr(UITweenParameter.ScaleX, UITweenParameter.ScaleY))
            {
                tween = GetScale();
            }
            else if (IsOr(UITweenParameter.RotateZ))
            {
                tween = GetRotate();
            }
            else if (IsOr(UITweenParameter.Alpha))
            {
                tween = GetAlpha();
            }
            else if (IsOr(UITweenParameter.Color))
            {
                tween = GetColor();
            }

            // A null result, from no matching flag or a missing target component, skips the
            // settings and is returned as is.
            if (tween != null)
                tween.SetCurve(curve).SetEaseType(ease).SetDelay(delay).SetLoopType(loopType).SetLoopCount(loop)
                    .SetDuration(duration).SetEndRelative(offset);
            return tween;
        }

        private TweenCore GetPosition()
        {
            if (!transform)
                return null;

            var tween = TweenLite<Vector3>.Obtain();
            var cur = transform.anchoredPosition;
            // Every mode other than To plays from the given vector back to the current value.
            if (mode == TweenTargetMode.To)
            {
                tween.SetStartValue(cur).SetEndValue(vector);
            }
            else
            {
                tween.SetStartValue(vector).SetEndValue(cur);
            }

            return tween.OnExecute(OnPositionUpdate);
        }

        /// <summary>
        /// Writes only the flagged axes; with X alone, y keeps its live value.
        /// </summary>
        private void OnPositionUpdate(Vector3 v)
        {
            if (transform)
            {
                // The cast adds a zero z, which is dropped again when assigned back to the Vector2
                // anchoredPosition.
                var cur = (Vector3) transform.anchoredPosition;
                if (IsOr(UITweenParameter.X))
                    cur.x = v.x;
                if (IsOr(UITweenParameter.Y))
                    cur.y = v.y;
                transform.anchoredPosition = cur;
            }
        }

        private TweenCore GetScale()
        {
            if (!transform)
                return null;
            var tween = TweenLite<Vector3>.Obtain();
            var cur = transform.localScale;
            if (mode == TweenTargetMode.To)
            {
                tween.SetStartValue(cur).SetEndValue(vector);
            }
            else
            {
                tween.SetStartValue(vector).SetEndValue(cur);
            }

            return tween.OnExecute(OnScaleUpdate);
        }

        private void OnScaleUpdate(Vector3 v)
        {
            if (transform)
            {
                var cur = transform.localScale;
                if (IsOr(UITweenParameter.ScaleX))
                    cur.x = v.x;
                if (IsOr(UITweenParameter.ScaleY))
                    cur.y = v.y;
                transform.localScale = cur;
            }
        }

        private TweenCore GetRotate()
        {
            if (!transform)
                return null;
            var tween = TweenLite<Vector3>.Obtain();
            // useLocal decides whether the start value and later writes use local or world Euler
            // angles.
            var cur = useLocal ? transform.localEulerAngles : transform.eulerAngles;
            if (mode == TweenTargetMode.To)
            {
                tween.SetStartValue(cur).SetEndValue(vector);
            }
            else
            {
                tween.SetStartValue(vector).SetEndValue(cur);
            }

            // With useShortestPath the EulerInterpolator is used instead of the plain
            // Vector3Interpolator.
            Interpolator<Vector3> interpolator =
                useShortestPath ? EulerInterpolator.instance : Vector3Interpolator.instance;

            return tween.OnExecute(OnRotateUpdate).SetInterpolator(interpolator);
        }

        private void OnRotateUpdate(Vector3 v)
        {
            if (transform)
            {
                var cur = useLocal ? transform.localEulerAngles : transform.eulerAngles;
                if (IsOr(UITweenParameter.RotateZ))
                    cur.z = v.z;
                if (useLocal)
                    transform.localEulerAngles = cur;
                else
                    transform.eulerAngles = cur;
            }
        }

        private TweenCore GetAlpha()
        {
            if (!canvasGroup)
                return null;
            var tween = TweenLite<float>.Obtain();
            if (mode == TweenTargetMode.To)
            {
                tween.SetStartValue(canvasGroup.alpha).SetEndValue(value);
            }
            else
            {
                tween.SetStartValue(value).SetEndValue(canvasGroup.alpha);
            }

            return tween.OnExecute(OnAlphaUpdate);
        }

        private void OnAlphaUpdate(float a)
        {
            if (canvasGroup)
                canvasGroup.alpha = a;
        }

        private TweenCore GetColor()
        {
            if (!colorGroup)
                return null;
            var tween = TweenLite<Color>.Obtain();
            if (mode == TweenTargetMode.To)
            {
                tween.SetStartValue(colorGroup.color).SetEndValue(color);
            }
            else
            {
                tween.SetStartValue(color).SetEndValue(colorGroup.color);
            }

            // Colors are interpolated with a fresh ColorInterpolator on each build.
            return tween.OnExecute(OnColorUpdate).SetInterpolator(new ColorInterpolator());
        }

        private void OnColorUpdate(Color a)
        {
            if (colorGroup)
                colorGroup.color = a;
        }

        /// <summary>
        /// True when any one of the given flags is set in parameter.
        /// </summary>
        private bool IsOr(params UITweenParameter[] arg)
        {
            for (int i = 0, length = arg.Length; i < length; i++)
            {
                if ((parameter & arg[i]) != 0)
                    return true;
            }

            return false;
        }
    }

    public abstract class UITween_Dll : MonoBehaviour
    {
        public bool playOnAwake;
        /// <summary>
        /// Each entry gives at most one tween, and entries with no matching target are skipped.
        /// </summary>
        public UITweenData[] datas = new UITweenData[0];
        public TweenGroupMode groupMode = TweenGroupMode.Concurrent;
        public TweenWrapMode loopType;
        public int loop;
        /// <summary>
        /// A value above zero replaces every data's own duration.
        /// </summary>
        public float duration = 0.5f;
        /// <summary>
        /// Any value of zero or more replaces every data's own delay, so with the default 0 the
        /// per-data delays are ignored.
        /// </summary>
        public float delay;

        private RectTransform _transform;
        private CanvasGroup _canvasGroup;
        private UIColorGroup_Dll _colorGroup;
        /// <summary>
        /// Set while a tween group exists and cleared on completion or kill; isPlaying reads this
        /// field.
        /// </summary>
        private TweenGroup _tweener = null;

        public bool isPlaying => _tweener != null;
        private RectData _cacheRect;
        private float _cacheAlpha;
        private Color _cacheColor;

        protected void Start()
        {
            // OnEnable has already run this before playing; caching again here would store the
            // values the tween has started to change.
            if (_transform)
                return;
            _transform = GetComponent<RectTransform>();
            // Components assigned earlier are kept; only missing ones are looked up.
            if (!_canvasGroup)
                _canvasGroup = GetComponent<CanvasGroup>();
            if (!_colorGroup)
                _colorGroup = GetComponent<UIColorGroup_Dll>();
            Cache();
        }

        public void Cache()
        {
            if (_transform)
            {
                _cacheRect = RectData.Cache(_transform);
            }

            if (_canvasGroup)
            {
                _cacheAlpha = _canvasGroup.alpha;
            }

            if (_colorGroup)
            {
                _cacheColor = _colorGroup.color;
            }
        }

        public void Restore()
        {
            // Puts back the values from the last Cache call, so the cache has to hold the
            // untweened state.
            RectData.Restore(_transform, _cacheRect);
            if (_canvasGroup)
            {
                _canvasGroup.alpha = _cacheAlpha;
            }

            if (_colorGroup)
            {
                _colorGroup.color = _cacheColor;
            }
        }

        /// <summary>
        /// Runs Start itself so the state is cached before Play changes it; the later Unity Start
        /// then returns early.
        /// </summary>
        protected void OnEnable()
        {
            Start();
            if (playOnAwake)
                Play();
        }

        public TweenGroup CreateTweener()
        {
            // Any running group is released first, so only one group is ever active.
            KillPrev();
            if (datas.Length == 0)
                return null;
            _tweener = new TweenGroup();
            for (int i = 0, length = datas.Length; i < length; i++)
            {
                // Targets are injected into each data before the build, because GetTween reads
                // them.
                datas[i].transform = _transform;
                datas[i].canvasGroup = _canvasGroup;
                datas[i].colorGroup = _colorGroup;
                TweenCore tween = datas[i].GetTween();
                if (tween != null)
                {
                    _tweener.ApendTween(tween);
                    if (duration > 0)
                        tween.duration = duration;
                    if (delay >= 0)
                        tween.delay = delay;
                }
            }

            // Delay, loop count and loop type are also set on the group as a whole, alongside the
            // per-tween values above.
            _tweener.SetDelay(delay).SetLoopCount(loop).SetLoopType(loopType).SetMode(groupMode);
            _tweener.SetAutoCleanup(true);
            // OnComplete clears _tweener, so isPlaying turns false and Play can start again.
            _tweener.OnComplete(OnComplete);
            return _tweener;
        }

        public void Play()
        {
            // Calling Play while a group is running does nothing.
            if (!isPlaying)
            {
                KillPrev();
                CreateTweener();
                _tweener?.Play();
            }
        }

        private void OnComplete(TweenCore t)
        {
            _tweener = null;
        }

        private void KillPrev()
        {
            _tweener?.Release();
            _tweener = null;
        }

        public void Stop()
        {
            KillPrev();
        }

        /// <summary>
        /// Restoring after the stop puts back the cached layout, alpha and color, so the next
        /// enable starts from the original look.
        /// </summary>
        protected void OnDisable()
        {
            Stop();
            Restore();
        }

        protected void OnDestroy()
        {
            Stop();
        }
    }
}
