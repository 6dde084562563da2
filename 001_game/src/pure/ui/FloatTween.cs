/*
 * Holds a tween's start, target, duration and time-scale choice. TweenValue(t) gives the
 * interpolated float to the listeners, and TweenRunner drives t from 0 to 1 over duration.
 */
using UnityEngine;
using UnityEngine.Events;

namespace pure.ui
{
    /// <summary>
    /// Calls the change callbacks with Mathf.Lerp(start, target, t); nothing happens until a
    /// callback has been added.
    /// </summary>
    public struct FloatTween : ITweenValue
    {
        public void TweenValue(float floatPercentage)
        {
            if (!ValidTarget()) return;
            // Mathf.Lerp clamps t to 0..1. For example, start 2, target 10 and t 0.25 give 4.
            _target.Invoke(Mathf.Lerp(startValue, targetValue, floatPercentage));
        }

        public void AddOnChangedCallback(UnityAction<float> callback)
        {
            // The event is made when the first listener is added. Struct copies taken earlier hold
            // null, and copies taken later share this event.
            if (_target == null)
                _target = new FloatTweenCallback();
            _target.AddListener(callback);
        }

        public bool ValidTarget()
        {
            return _target != null;
        }

        public class FloatTweenCallback : UnityEvent<float>
        {
        }

        private FloatTweenCallback _target;

        public float startValue { get; set; }
        public float targetValue { get; set; }
        public float duration { get; set; }
        public bool ignoreTimeScale { get; set; }
    }
}
