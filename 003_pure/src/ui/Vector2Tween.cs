/*
 * Holds a start and target Vector2, a duration and a timescale flag, and for a progress fraction
 * it lerps between the two points and passes the result to registered callbacks. Nothing happens
 * until a callback has been added.
 */
using UnityEngine;
using UnityEngine.Events;

namespace pure.ui
{
    public struct Vector2Tween : ITweenValue
    {
        public void TweenValue(float floatPercentage)
        {
            if (!ValidTarget()) return;

            // Vector2.Lerp clamps the fraction to 0..1; from (0,0) to (10,20) at 0.25 it gives
            // (2.5,5).
            var newValue = UnityEngine.Vector2.Lerp(startValue, targetValue, floatPercentage);
            _target.Invoke(newValue);
        }

        /// <summary>
        /// The event is created on first use; since this is a struct, callbacks must be added on
        /// the copy that will be tweened.
        /// </summary>
        public void AddOnChangedCallback(UnityAction<UnityEngine.Vector2> callback)
        {
            if (_target == null)
                _target = new VectorTweenCallback();

            _target.AddListener(callback);
        }

        public bool GetIgnoreTimescale()
        {
            return ignoreTimeScale;
        }

        public float GetDuration()
        {
            return duration;
        }

        /// <summary>
        /// A tween with no callbacks yet is not valid, and TweenValue skips it.
        /// </summary>
        public bool ValidTarget()
        {
            return _target != null;
        }

        public class VectorTweenCallback : UnityEvent<UnityEngine.Vector2>
        {
            public VectorTweenCallback()
            { }
        }

        private VectorTweenCallback _target;

        public UnityEngine.Vector2 startValue { get; set; }
        public UnityEngine.Vector2 targetValue { get; set; }
        public float duration { get; set; }
        public bool ignoreTimeScale { get; set; }
    }
}
