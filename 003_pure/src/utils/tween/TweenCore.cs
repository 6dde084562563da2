/*
 * Tween classes driven through TweenManager. TweenCore holds the shared state machine: STOPPED,
 * STARTED while the delay runs, PLAYING and PAUSED. It also holds the fluent setters, and its
 * subclasses call Advance each Update and NextPass when a pass ends. TweenLite turns each eased
 * time into a value between its start and end and hands it to a callback; it comes from a small
 * shared pool and, with autoCleanUp set (as Obtain sets it), goes back there after completing.
 * TweenGroup plays child tweens in order or together and only watches whether they are still
 * playing. Play adds a tween to the manager and Stop removes it.
 */
using pure.ticker;
using pure.utils.memory;
using UnityEngine;

namespace pure.utils.tween
{
    /// <summary>
    /// A tween run by the TweenManager each frame: it waits out its delay, then advances a normalised
    /// time from 0 to 1 over its duration, looping or ping-ponging as set, and calls its completion
    /// callback at the end.
    /// </summary>
    public abstract class TweenCore : ITweenUpdatable, IRecycle
    {
        public TweenState state { get; protected set; } = TweenState.STOPPED;

        public float delay;
        public float duration = 1;
        public bool autoCleanUp;
        public bool isTimeScaleIndependent = true;

        /// <summary>
        /// A reading of GetCurrentTime; while STARTED, the delay ends once the clock passes
        /// startTime + delay.
        /// </summary>
        protected double startTime;
        private double _clockStart;
        /// <summary>
        /// Stays -1 unless the tween was paused while still waiting out its delay.
        /// </summary>
        private double _pausedAt = -1;
        /// <summary>
        /// The pass's progress from 0 to 1, before easing.
        /// </summary>
        protected float currentTime;
        /// <summary>
        /// By default -1, which NextPass never counts down to 0, so a looping tween with no count
        /// set repeats for ever.
        /// </summary>
        protected int loopCount = -1;
        protected TweenWrapMode loopType = TweenWrapMode.None;
        protected TweenDirection playDirection = TweenDirection.FORWARD;
        protected TweenEasingCallback ease = TweenEasingFunctions.Linear;
        protected AnimationCurve curve;
        protected bool endIsOffset;

        private TweenCallback _onComplete;

        /// <summary>
        /// STARTED counts as playing, so a group keeps waiting on a child that is still in its
        /// delay.
        /// </summary>
        public bool isPlaying => state == TweenState.PLAYING || state == TweenState.STARTED;

        /// <summary>
        /// Seconds on the manager's clock since this tween first read it after a tick, so the
        /// time stays small enough for a float (the game ticker counts from 1970).
        /// </summary>
        protected double GetCurrentTime()
        {
            // The first read latches the clock, and Reset zeroes _clockStart so the next use
            // latches again: a first read at 1000.0 gives 0, and a later clock of 1002.5 gives
            // 2.5.
            if (_clockStart <= 0) _clockStart = TweenManager.currentTime;
            return TweenManager.currentTime - _clockStart;
        }

        /// <summary>
        /// With independence off, a delta of 0.02 and a timeScale of 0.5 advance the tween by 0.01
        /// seconds.
        /// </summary>
        protected float GetDeltaTime() =>
            isTimeScaleIndependent ? TweenManager.delta : TweenManager.delta * TimeScalar.timeScale;

        /// <summary>
        /// Eases a normalised time: the curve when one is set, else the easing function.
        /// </summary>
        protected float Evaluate(float t)
        {
            // A set curve wins over ease, and a null ease leaves the time linear.
            if (curve != null) return curve.Evaluate(t);
            return ease != null ? ease(t) : t;
        }

        public virtual TweenCore Play()
        {
            state = TweenState.STARTED;
            // The delay is measured from here; Advance moves the tween to PLAYING once the delay
            // has passed.
            startTime = GetCurrentTime();
            currentTime = 0;
            TweenManager.Add(this);
            return this;
        }

        public virtual TweenCore Stop()
        {
            state = TweenState.STOPPED;
            TweenManager.Remove(this);
            return this;
        }

        public TweenCore Pause()
        {
            if (isPlaying)
            {
                // Only a tween still in its delay needs its pause time kept. A PLAYING tween
                // advances by frame deltas and gets no Advance while paused, so its progress
                // simply waits.
                _pausedAt = state == TweenState.STARTED ? GetCurrentTime() : -1;
                state = TweenState.PAUSED;
            }
            return this;
        }

        public TweenCore Resume()
        {
            if (state == TweenState.PAUSED)
            {
                // Shifts the delay's start by the paused span: startTime 1, delay 2, paused at 2
                // and resumed at 5 gives startTime 4, so the one second of delay that was left
                // still remains.
                if (_pausedAt >= 0) startTime += GetCurrentTime() - _pausedAt;
                state = _pausedAt >= 0 ? TweenState.STARTED : TweenState.PLAYING;
            }
            return this;
        }

        /// <summary>
        /// Jumps to the end of the current pass.
        /// </summary>
        public virtual TweenCore FastForward()
        {
            // In PLAYING, the next Advance keeps currentTime at 1 and ends the pass.
            currentTime = 1;
            return this;
        }

        /// <summary>
        /// Jumps back to the start of the current pass.
        /// </summary>
        public virtual TweenCore Rewind()
        {
            currentTime = 0;
            // Restarting startTime also restarts a delay still being waited out.
            startTime = GetCurrentTime();
            return this;
        }

        public abstract void Update();

        protected void TriggerComplete()
        {
            _onComplete?.Invoke(this);
        }

        public virtual void Reset()
        {
            TweenManager.Remove(this);
            state = TweenState.STOPPED;
            delay = 0;
            duration = 1;
            autoCleanUp = false;
            isTimeScaleIndependent = true;
            startTime = 0;
            _clockStart = 0;
            currentTime = 0;
            loopCount = -1;
            loopType = TweenWrapMode.None;
            playDirection = TweenDirection.FORWARD;
            ease = TweenEasingFunctions.Linear;
            curve = null;
            endIsOffset = false;
            _onComplete = null;
        }

        public TweenCore OnComplete(TweenCallback fn)
        {
            _onComplete = fn;
            return this;
        }

        public TweenCore SetDelay(float value)
        {
            delay = value;
            return this;
        }

        public TweenCore SetDuration(float value)
        {
            duration = value;
            return this;
        }

        /// <summary>
        /// The number of passes; 0 or less repeats for ever.
        /// </summary>
        public TweenCore SetLoopCount(int value)
        {
            loopCount = value;
            return this;
        }

        public TweenCore SetLoopType(TweenWrapMode value)
        {
            loopType = value;
            return this;
        }

        public TweenCore SetEaseType(EaseType value)
        {
            ease = TweenEasingFunctions.GetFunction(value);
            return this;
        }

        public TweenCore SetCurve(AnimationCurve value)
        {
            curve = value;
            return this;
        }

        public TweenCore SetEndRelative(bool value)
        {
            endIsOffset = value;
            return this;
        }

        public TweenCore SetPlayDirection(TweenDirection value)
        {
            playDirection = value;
            return this;
        }

        public TweenCore SetAutoCleanup(bool value)
        {
            autoCleanUp = value;
            return this;
        }

        public TweenCore SetTimeScaleIndependent(bool value)
        {
            isTimeScaleIndependent = value;
            return this;
        }

        /// <summary>
        /// Advances the pass by a frame; true when the pass has reached its end.
        /// </summary>
        protected bool Advance()
        {
            if (state == TweenState.STARTED)
            {
                // Each pass first waits out the delay from its startTime. On the frame the delay
                // ends, progress restarts at 0 and no step is taken yet.
                if (GetCurrentTime() < startTime + delay) return false;
                startTime = GetCurrentTime();
                currentTime = 0;
                state = TweenState.PLAYING;
                return false;
            }

            // Steps currentTime toward 1 by delta/duration, clamped at 1: a duration of 2 and
            // deltas of 0.5 take four frames of 0.25. A duration of 0 or less finishes at once.
            currentTime = duration <= 0 ? 1 : Mathf.MoveTowards(currentTime, 1, GetDeltaTime() / duration);
            return currentTime >= 1;
        }

        /// <summary>
        /// At the end of a pass: starts the next loop or ping-pong pass and gives true, or stops,
        /// calls the completion callback and gives false.
        /// </summary>
        protected bool NextPass()
        {
            // The pre-decrement makes loopCount the number of passes: 3 ends after the third pass
            // (2, 1, 0), while 0 or a negative count never reaches 0. With loopType None there is
            // one pass whatever the count.
            if (loopType != TweenWrapMode.None && --loopCount != 0)
            {
                // PingPong flips the direction each pass; Loop keeps it.
                if (loopType == TweenWrapMode.PingPong)
                    playDirection = playDirection == TweenDirection.FORWARD ? TweenDirection.REVERSE : TweenDirection.FORWARD;
                OnNextPass();
                // Back to STARTED, so the next pass waits out the delay again.
                state = TweenState.STARTED;
                startTime = GetCurrentTime();
                currentTime = 0;
                return true;
            }

            // Stop runs before the callback and the release after it, so the callback still sees
            // the tween's settings before Reset clears them.
            Stop();
            TriggerComplete();
            if (autoCleanUp && this is IPoolableTween p) p.Release();
            return false;
        }

        protected virtual void OnNextPass() { }
    }

    /// <summary>
    /// A tween between two values of T, handing each frame's value to its OnExecute callback.
    /// </summary>
    public partial class TweenLite<T> : TweenCore, IPoolableTween
    {
        /// <summary>
        /// Keeps at most 20 released tweens; Back drops any beyond that.
        /// </summary>
        private static readonly CachePool<TweenLite<T>> s_pool = new CachePool<TweenLite<T>>(0, 20);

        /// <summary>
        /// Picked by T through the factory; Reset fetches it again, so a SetInterpolator choice
        /// does not carry into the tween's next use.
        /// </summary>
        private calc.Interpolator<T> _interpolator = calc.InterpolatorFactory.Get<T>();
        private TweenAssignmentCallback<T> _execute;

        public T startValue { get; private set; }
        public T endValue { get; private set; }
        public T currentValue { get; private set; }

        public static TweenLite<T> Obtain()
        {
            var t = s_pool.Get();
            // A pooled tween releases itself once it completes, so it is not to be used after its
            // completion callback unless autoCleanUp is cleared.
            t.autoCleanUp = true;
            return t;
        }

        public void Release()
        {
            // Reset removes the tween from the manager and clears its callbacks before it goes
            // back to the pool.
            Reset();
            s_pool.Back(this);
        }

        public TweenLite<T> SetStartValue(T value)
        {
            startValue = value;
            return this;
        }

        public TweenLite<T> SetEndValue(T value)
        {
            endValue = value;
            return this;
        }

        public TweenLite<T> SetInterpolator(calc.Interpolator<T> value)
        {
            _interpolator = value;
            return this;
        }

        public TweenLite<T> OnExecute(TweenAssignmentCallback<T> fn)
        {
            _execute = fn;
            return this;
        }

        public new TweenLite<T> SetDuration(float value)
        {
            duration = value;
            return this;
        }

        public new TweenLite<T> SetDelay(float value)
        {
            delay = value;
            return this;
        }

        public new TweenLite<T> SetEaseType(EaseType value)
        {
            base.SetEaseType(value);
            return this;
        }

        public new TweenLite<T> SetLoopType(TweenWrapMode value)
        {
            loopType = value;
            return this;
        }

        public new TweenLite<T> SetLoopCount(int value)
        {
            loopCount = value;
            return this;
        }

        public new TweenLite<T> SetEndRelative(bool value)
        {
            endIsOffset = value;
            return this;
        }

        public override TweenCore Play()
        {
            base.Play();
            // Shows the pass's first value at once, during the delay too: startValue going
            // forward, or the end when REVERSE, since apply flips t.
            apply(0);
            return this;
        }

        public override TweenCore FastForward()
        {
            base.FastForward();
            apply(Evaluate(1));
            return this;
        }

        public override TweenCore Rewind()
        {
            base.Rewind();
            apply(Evaluate(0));
            return this;
        }

        public override void Update()
        {
            // STOPPED and PAUSED tweens do nothing.
            if (state != TweenState.PLAYING && state != TweenState.STARTED)
                return;
            if (!Advance())
            {
                // Nothing is applied while the delay runs; on the frame the delay ends,
                // Evaluate(0) is applied.
                if (state == TweenState.PLAYING) apply(Evaluate(currentTime));
                return;
            }

            // The last frame applies the exact end value before NextPass loops, stops or releases
            // the tween.
            apply(Evaluate(1));
            NextPass();
        }

        protected override void OnNextPass()
        {
            // For a relative Loop each pass starts where the last one ended: start 0 and end 10
            // run 0 to 10, then 10 to 20. A PingPong pass keeps its start so it can run back.
            if (endIsOffset && loopType == TweenWrapMode.Loop)
                startValue = currentValue;
        }

        private void apply(float t)
        {
            // With endIsOffset, endValue is an amount added to startValue rather than a target.
            var end = endIsOffset ? _interpolator.Add(startValue, endValue) : endValue;
            // REVERSE runs the same eased time from the end back to the start.
            currentValue = playDirection == TweenDirection.REVERSE
                ? _interpolator.Interpolate(startValue, end, 1f - t)
                : _interpolator.Interpolate(startValue, end, t);
            _execute?.Invoke(currentValue);
        }

        public override void Reset()
        {
            base.Reset();
            startValue = default;
            endValue = default;
            currentValue = default;
            _execute = null;
            _interpolator = calc.InterpolatorFactory.Get<T>();
        }
    }

    /// <summary>
    /// Runs its tweens one after another (Sequential) or all at once (Concurrent); one pass ends when
    /// the last of them has stopped.
    /// </summary>
    public class TweenGroup : TweenCore, IPoolableTween
    {
        private readonly System.Collections.Generic.List<TweenCore> _tweens = new System.Collections.Generic.List<TweenCore>();
        private TweenGroupMode _mode = TweenGroupMode.Sequential;
        /// <summary>
        /// The child that is running in Sequential mode.
        /// </summary>
        private int _index;

        public int count => _tweens.Count;

        public TweenGroup ApendTween(TweenCore tween)
        {
            // Keeps the child from releasing itself to its pool when it completes; the group's
            // Reset releases it instead.
            tween.autoCleanUp = false;
            _tweens.Add(tween);
            return this;
        }

        public TweenGroup SetMode(TweenGroupMode mode)
        {
            _mode = mode;
            return this;
        }

        public new TweenGroup SetDelay(float value)
        {
            delay = value;
            return this;
        }

        public new TweenGroup SetLoopCount(int value)
        {
            loopCount = value;
            return this;
        }

        public new TweenGroup SetLoopType(TweenWrapMode value)
        {
            loopType = value;
            return this;
        }

        public override TweenCore Stop()
        {
            // Stopping the group stops every child too.
            foreach (var t in _tweens) t.Stop();
            return base.Stop();
        }

        /// <summary>
        /// The group's own duration, ease and currentTime take no part here: a pass lasts as long
        /// as its children do.
        /// </summary>
        public override void Update()
        {
            if (state == TweenState.STARTED)
            {
                // Waits out the group's own delay, then starts the children for this pass.
                if (GetCurrentTime() < startTime + delay) return;
                state = TweenState.PLAYING;
                start_pass();
                return;
            }

            if (state != TweenState.PLAYING) return;

            if (_mode == TweenGroupMode.Sequential)
            {
                // A current child that is still playing, or still waiting out its own delay, holds
                // the sequence.
                if (_index < _tweens.Count && _tweens[_index].isPlaying) return;
                // The next child starts on the frame after the previous one stops.
                if (++_index < _tweens.Count)
                {
                    _tweens[_index].Play();
                    return;
                }
            }
            else
            {
                // In Concurrent mode the pass ends only when every child has stopped.
                foreach (var t in _tweens)
                    if (t.isPlaying) return;
            }

            // An empty group falls through to here and ends its pass on the frame after its delay.
            // For another pass NextPass sets STARTED, so the delay is waited again and start_pass
            // replays the children from the first.
            NextPass();
            if (state == TweenState.STARTED) startTime = GetCurrentTime();
        }

        private void start_pass()
        {
            _index = 0;
            if (_tweens.Count == 0) return;
            if (_mode == TweenGroupMode.Sequential)
                _tweens[0].Play();
            else
                foreach (var t in _tweens) t.Play();
        }

        /// <summary>
        /// A group is not pooled: releasing it only resets it.
        /// </summary>
        public void Release()
        {
            Reset();
        }

        public override void Reset()
        {
            // Poolable children go back to their own pools; the others are only reset.
            foreach (var t in _tweens)
            {
                if (t is IPoolableTween p) p.Release();
                else t.Reset();
            }

            _tweens.Clear();
            _mode = TweenGroupMode.Sequential;
            _index = 0;
            base.Reset();
        }
    }
}
