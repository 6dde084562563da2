/*
 * Produces a decaying random shake around a start vector. Instances come from a pool and are
 * configured through fields or the chained setters. Each Update samples Perlin noise, scales it by
 * a magnitude that falls linearly to zero over the duration, and passes the result to the excute
 * callback. When progress reaches one the tween stops and fires completion; if autoCleanUp is set,
 * it then resets itself and goes back to the pool.
 */
using pure.utils.memory;
using UnityEngine;
using TweenCore = pure.utils.tween.TweenCore;

namespace pure.utils.tween
{
    public class TweenShake : TweenCore, IRecycle, IPoolableTween
    {
        private static CachePool<TweenShake> pool = new CachePool<TweenShake>(10, 10);
        private Vector3 _currentValue = Vector3.zero;

        public TweenAssignmentCallback<Vector3> excute;
        public float magnitude;
        public float speed = 10;
        public Vector3 startValue = Vector3.zero;

        public static TweenShake Obtain()
        {
            var tween = pool.Get();
            tween.autoCleanUp = true;
            return tween;
        }

        /// <summary>
        /// autoClean overrides the true set by the parameterless Obtain.
        /// </summary>
        public static TweenShake Obtain(Vector3 start, float magnitude, float duration, float speed, float delay,
            bool autoClean, TweenAssignmentCallback<Vector3> onExecute)
        {
            var tween = Obtain();
            tween.startValue = start;
            tween.magnitude = magnitude;
            tween.duration = duration;
            tween.speed = speed;
            tween.delay = delay;
            tween.autoCleanUp = autoClean;
            tween.excute = onExecute;
            return tween;
        }

        public override void Update()
        {
            // now serves both for the delay check and as the noise coordinate, so speed sets how
            // fast the offsets change.
            var now = (float)GetCurrentTime();
            if (state == TweenState.STARTED)
            {
                // Nothing is emitted while the delay runs; once it passes, startTime moves to now
                // and progress restarts at zero.
                if (now < startTime + delay) return; 
                startTime = now;
                currentTime = 0;
                state = TweenState.PLAYING;
            }
            else if (state != TweenState.PLAYING)
            {
                return;
            }
           
            // currentTime here is normalized progress, not seconds; with duration 2, a 0.5 s step
            // raises it by 0.25.
            currentTime = Mathf.MoveTowards(currentTime, 1, GetDeltaTime() / duration);

            // At progress 0.25 with magnitude 2 the amplitude is 1.5, and it reaches zero at the
            // end.
            var mag = (1 - currentTime) * magnitude;

            // Each axis reads its own noise row and maps the roughly 0..1 sample to about -1..1,
            // so the three offsets differ but change smoothly over time.
            var value1 = Mathf.PerlinNoise(0.33f, now * speed) * 2 - 1;
            var value2 = Mathf.PerlinNoise(0.66f, now * speed) * 2 - 1;
            var value3 = Mathf.PerlinNoise(1f, now * speed) * 2 - 1;

            _currentValue = startValue + new Vector3(value1, value2, value3) * mag;
            excute?.Invoke(_currentValue);
            if (currentTime >= 1)
            {
                Stop();
                TriggerComplete();
                // Release runs after the completion callbacks, so the instance must not be kept or
                // reused once it completes with autoCleanUp on.
                if (autoCleanUp) Release();
            }
        }


        public void Release()
        {
            Reset();
            pool.Back(this);
        }

        /// <summary>
        /// magnitude and speed are left untouched here, so a pooled instance keeps its previous
        /// values until they are set again.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            startValue = Vector3.zero;
            _currentValue = Vector3.zero;
            excute = null;
        }

        public TweenShake SetAutoCleanup(bool value)
        {
            autoCleanUp = value;
            return this;
        }

        public TweenShake SetDuration(float value)
        {
            duration = value;
            return this;
        }

        public TweenShake SetMagnitude(float value)
        {
            magnitude = value;
            return this;
        }

        public TweenShake SetSpeed(float value)
        {
            speed = value;
            return this;
        }

        public TweenShake SetStartValue(Vector3 value)
        {
            startValue = value;
            return this;
        }

        public TweenShake SetTimeScaleInependent(bool value)
        {
            isTimeScaleIndependent = value;
            return this;
        }

        public TweenShake OnExcute(TweenAssignmentCallback<Vector3> fn)
        {
            excute = fn;
            return this;
        }
    }
}
