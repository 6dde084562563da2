/*
 * Tweens a struct value without a manager. The caller configures it through chained setters, calls
 * Play with a start time, then calls Update with the current time or Forward with an elapsed step,
 * and reads the returned value. Progress runs from zero to one over the duration and passes
 * through the easing function. An Interpolator for T then turns it into a value between the start
 * and the end, or the start plus the end when the end is relative. Delay, pause, looping and
 * ping-pong work by moving state between STARTED, PLAYING, PAUSED and STOPPED.
 */
using pure.ticker;
using pure.utils.tween.calc;
using UnityEngine;

namespace pure.utils.tween
{
    public class TweenStruct<T> where T : struct
    {
        public delegate void TweenStructCallback(TweenStruct<T> sender);

        /// <summary>
        /// Remaining passes; it is decremented at the end of each pass, and looping stops when it
        /// reaches zero.
        /// </summary>
        private int _loopCount;
        private TweenDirection _playDirection = TweenDirection.FORWARD;
        private TweenEasingCallback _ease;
        private TweenWrapMode _loopType = TweenWrapMode.None;
        private float _delay;

  
        private bool _isTimeScaleIndependent  = true;

        private Interpolator<T> _interpolator = InterpolatorFactory.Get<T>();

        public TweenState state { get; private set; } = TweenState.STOPPED;

        public T startValue { get; private set; } = default;

        public T endValue { get; private set; } = default;

        public TweenStruct<T> SetLoopCount(int val)
        {
            _loopCount = val;

            return this;
        }

        public TweenStruct<T> SetEaseType(EaseType t)
        {
            _ease = TweenEasingFunctions.GetFunction(t);

            return this;
        }

        public TweenStruct<T> SetLoopType(TweenWrapMode lt)
        {
            _loopType = lt;

            return this;
        }

        public TweenStruct<T> SetDelay(float val)
        {
            _delay = val;
            return this;
        }

        public TweenStruct<T> SetTimeScaleIndependent(bool val)
        {
            _isTimeScaleIndependent = val;

            return this;
        }

        public TweenStruct<T> SetInterpolator(Interpolator<T> val)
        {
            _interpolator = val;

            return this;
        }

        public TweenStruct<T> SetStartValue(T val)
        {
            startValue = val;
            return this;
        }

        public TweenStruct<T> SetEndValue(T val)
        {
            endValue = val;

            return this;
        }

        /// <summary>
        /// When set, the target is startValue plus endValue, and each Loop pass moves startValue to
        /// the value reached, so repeats accumulate.
        /// </summary>
        private bool _endIsOffset;
        private float _duration;


        public TweenStruct<T> SetEndRelative(bool val)
        {
            _endIsOffset = val;
            return this;
        }

        public TweenStruct<T> SetPlayDirection(TweenDirection value)
        {
            _playDirection = value;

            return this;
        }

        public TweenStruct<T> SetDuration(float val)
        {
            _duration = val;

            return this;
        }

        private T _currentValue = default;
        /// <summary>
        /// Normalized progress between 0 and 1, not elapsed seconds.
        /// </summary>
        private float _currentTime = 0;

        /// <summary>
        /// _updateTime is the time of the last Update; it is the base for the next delta and for
        /// Forward.
        /// </summary>
        private double _startTime = 0,
            _updateTime = 0;

        /// <summary>
        /// Records whether Pause came during the delay, so Resume returns to STARTED rather than
        /// PLAYING.
        /// </summary>
        private bool _pausedDuringDelay;


        public TweenStruct<T> Play(double now)
        {
            state        = TweenState.STARTED;
            _startTime   = now;
            _updateTime  = now;
            _currentTime = 0;

            // Sets the current value to the start of the pass, so Update returns it while the
            // delay runs.
            update_delta(_currentTime);

            return this;
        }


        public TweenStruct<T> Pause()
        {
            if (state == TweenState.PLAYING ||
                state == TweenState.STARTED)
            {
                _pausedDuringDelay = state == TweenState.STARTED;
                state = TweenState.PAUSED;
            }

            return this;
        }


        public TweenStruct<T> Resume(double now)
        {
            if (state == TweenState.PAUSED)
            {
                if (_pausedDuringDelay)
                {
                    // Shifts the start by the time since the last update so the remaining delay is
                    // kept. Play at 0 with delay 2, last update at 1 and resume at 5 gives a start
                    // of 4, so the delay ends at 6.
                    _startTime += now - _updateTime;
                    state       = TweenState.STARTED;
                }
                else
                {
                    state = TweenState.PLAYING;
                }
                // Moving _updateTime to now keeps the paused time out of the next delta.
                _updateTime = now;
            }

            return this;
        }

        public T Forward(float delta)
        {
            // Advances relative to the last update rather than from an absolute clock.
            return Update(_updateTime + delta);
        }
        
        public T Update(double now)
        {
            if (state == TweenState.STARTED)
            {
                if (now < (_startTime + _delay))
                {
                    _updateTime = now;
                    return _currentValue;
                }
                _updateTime  = now;
                // Timing restarts once the delay has passed, so the duration counts from here.
                _startTime   = now;
                _currentTime = 0;
                state        = TweenState.PLAYING;
            }
            else if (state != TweenState.PLAYING)
            {
                return _currentValue;
            }

            float delta = (float)(now - _updateTime);

            _updateTime = now;

            if (!_isTimeScaleIndependent)
            {
                delta *= TimeScalar.timeScale;
            }

            // A zero duration takes a full step and finishes in one update; otherwise duration 2
            // with delta 0.5 adds 0.25.
            _currentTime = Mathf.MoveTowards(_currentTime, 1, _duration == 0 ? 1 : delta / _duration);

            var t = _ease != null ? _ease(_currentTime) : _currentTime;
     
            update_delta(t);

            if (_currentTime >= 1)
            {
                // A count of 3 gives three passes (2, then 1, then 0 stops). A count of zero or
                // below, such as the -1 from Reset, drops below zero and keeps repeating.
                if (_loopType == TweenWrapMode.Loop && --_loopCount != 0)
                {
                    if (_endIsOffset) startValue = _currentValue;

                    rewind(now);

                    Play(now);
                    // The value returned is the start of the next pass; with a relative end, that
                    // equals the value just reached.
                    return _currentValue;
                }

                if (_loopType == TweenWrapMode.PingPong && --_loopCount != 0)
                {
                    // Because reverse uses 1 - t, the new pass starts from the value where the
                    // previous one ended.
                    reverse_direction();

                    Play(now);

                    return _currentValue;
                }

                state = TweenState.STOPPED;
            }
         

            return _currentValue;
        }

        private void rewind(double now)
        {
            _currentTime = 0;
            _startTime   = now;
            _updateTime  = now;

            update_delta(_currentTime);
        }

        private void update_delta(float t)
        {
            if (_interpolator == null)
                throw new System.InvalidOperationException("No interpolator for type '" + typeof(T).Name +
                                                           "' has been assigned");

            var end = endValue;

            // With a start of 10 and a relative end of 5 the target is 15; for a linear
            // interpolator, t of 0.4 gives 12 forward and 13 in reverse.
            if (_endIsOffset)
                end = _interpolator.Add(startValue, endValue);

            _currentValue = _playDirection == TweenDirection.REVERSE
                ? _interpolator.Interpolate(startValue, end, 1f - t)
                : _interpolator.Interpolate(startValue, end, t);
        }

        private void reverse_direction()
        {
            _playDirection = _playDirection == TweenDirection.FORWARD
                ? TweenDirection.REVERSE
                : TweenDirection.FORWARD;
        }

        /// <summary>
        /// Restores the defaults a reused tween starts from: duration 1, linear easing, no wrap
        /// mode, and an endless loop count if looping is enabled later.
        /// </summary>
        public void Reset()
        {
            startValue   = default;
            endValue     = default;
            _currentValue  = default;
            _duration      = 1;
            _currentTime   = 0;
            _startTime     = 0;
            _updateTime    = 0;
            _endIsOffset   = false;
            _playDirection = TweenDirection.FORWARD;
            _loopCount     = -1;
            _ease          = TweenEasingFunctions.Linear;
            _loopType      = TweenWrapMode.None;
            _delay         = 0;
            _isTimeScaleIndependent = true;
            state          = TweenState.STOPPED;
            
        }
    }
}
