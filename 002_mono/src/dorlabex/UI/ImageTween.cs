/*
 * Animates an image's fill amount toward a target and exposes the animation as a float range.
 * SetRange starts a tween whose duration is _rate times the distance to cover. If a tween is
 * already running, it is stopped and the new one starts from the current fill, so the motion
 * continues without a jump. The tween writes each value to the image and drops its reference on
 * completion, so isPlaying holds only while a tween is running. Disabling stops a running tween
 * and marks it; the next enable resumes toward the stored end from wherever the fill stopped.
 */
using pure.ui;
using pure.utils.tween;
using UnityEngine;
using UnityEngine.UI;

namespace dorlabex.UI
{
    /// <summary>
    /// 图片补间插值
    /// </summary>
    [ExecuteAlways]
    public class ImageTween : MonoBehaviour, IRangeField<float>
    {
        [SerializeField]
        private PImage_Dll _image;
        [SerializeField]
        private float _rate = 1.5f; // 动画插值速度
        private TweenLite<float> _tween;
        private bool _resumeOnEnable;
        private float _start;
        private float _end;

        public bool isPlaying { get { return _tween != null; } }

        private TweenLite<float> GetTweem(float from, float to)
        {
            if (!_image) return null;
            // The duration scales with the distance. For example, _rate 1.5 from 0.2 to 1 gives
            // 1.2 seconds, and equal start and end values give zero.
            return (TweenLite<float>) TweenLite<float>.Obtain().OnExecute(OnFillAmountUpdate).OnComplete(OnComplete).SetDuration(_rate * Mathf.Abs(from - to)).SetStartValue(from).SetEndValue(to).Play();
        }

        private void OnFillAmountUpdate(float v)
        {
            if (!_image) return;
            _image.fillAmount = v;
        }
        /// <summary>
        /// 设置cd值
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        public void SetRange(float min, float max)
        {
            if (!_image) return;
            if (isPlaying)
            {
                _tween.Stop();
                _tween = null;
                // An interrupted tween continues from the visible fill rather than from min.
                _start = _image.fillAmount;
            }
            else
            {
                // When idle, the fill starts at min, which may jump from its current value.
                _start = min;
            }
            _end = max;
            _tween = GetTweem(_start, _end);
            _tween.Play();
        }

        public void GetRange(out float min, out float max)
        {
            min = _start;
            max = _end;
        }

        private void OnComplete(TweenCore t)
        {
            _tween = null;
        }

        private void OnEnable()
        {
            if (!_resumeOnEnable) return;
            _resumeOnEnable = false;
            if (!_image || isPlaying) return;
            // Resumes from the fill where the tween was stopped, toward the end value last set by
            // SetRange.
            _tween = GetTweem(_image.fillAmount, _end);
        }

        private void OnDisable()
        {
            // A running tween is stopped here and continues from the current fill on enable.
            if (_tween != null)
            {
                _resumeOnEnable = true;
                _tween.Stop();
            }
            _tween = null;
        }
    }
}
