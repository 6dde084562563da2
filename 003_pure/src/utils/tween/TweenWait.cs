/*
 * Completes after a number of seconds, with the delay doubling as the wait length. The first
 * Update only switches STARTED to PLAYING. Later updates add each frame delta until the total
 * reaches the delay, then stop the tween and fire completion.
 */
using XLua;

namespace pure.utils.tween
{
    using memory;

    [LuaCallCSharp]
    public class TweenWait : TweenCore, IRecycle, IPoolableTween
    {
        static CachePool<TweenWait> pool = new CachePool<TweenWait>(10, 10);

        float _interval;

        public static TweenWait Obtain(float seconds)
        {
            var tween = pool.Get();

            tween.delay = seconds;

            return tween;
        }

        public void Release()
        {
            Reset();
            pool.Back(this);
        }

        /// <summary>
        /// Marks the full wait as elapsed before the base handling.
        /// </summary>
        public override TweenCore FastForward()
        {
            _interval = delay;

            return base.FastForward();
        }

        public override TweenCore Rewind()
        {
            _interval = 0;

            return base.Rewind();
        }

        public override void Update()
        {
            if (state != TweenState.PLAYING &&
                state != TweenState.STARTED)
                return;

            if (state == TweenState.STARTED)
            {
                // No time is counted on this first update, so the wait begins from the following
                // frame.
                _interval = 0;
                startTime = GetCurrentTime();
                state = TweenState.PLAYING;
                return;
            }

            _interval += GetDeltaTime();
            if (_interval >= delay)
            {
                Stop();
                TriggerComplete();
            }
        }
    }
}
