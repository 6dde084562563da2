using UnityEngine;

namespace pure.ticker
{
    /// <summary>
    /// FPS calculator. Samples the frame rate over fixed time intervals and
    /// returns the average of the most recent samples.
    /// </summary>
    public class FpsCalculate
    {
        // Time in seconds after which the FPS reading is updated.
        const float FRAME_INTERVAL = 0.5f;

        // Length of array holding FPS samples for average computation.
        const int FPS_ARRAY_LENGTH = 8;

        private readonly float[] _array = new float[FPS_ARRAY_LENGTH];
        private int _frames;
        private int _fpsIndex;
        private float _prevtime;

        /// <summary>
        /// Call once per frame. A sample is taken once more than one 0.5 s interval has passed,
        /// e.g. 60 frames over 1.2 s counts as two intervals, giving 60/1.0 = 60 fps. The leftover
        /// 0.2 s carries into the next sample.
        /// </summary>
        public float MoveNext()
        {
            _frames++;
            var now = Time.realtimeSinceStartup;
            var span = now - _prevtime;
            var intervals = (int) (span / FRAME_INTERVAL);
            // if we spanned too many intervals, we must have been
            // in a pause, so restart the measurement from now.
            if (intervals > 100)
            {
                // Skipping more than 100 intervals (50 s) is treated as a pause. _frames is not
                // reset, so those frames count toward the next sample.
                intervals = 0;
                _prevtime = now;
            }

            float sum = 0; // total all frames' framerates
            if (intervals > 1)
            {
                // (1/span) * frames = frames/second we'd get if this interval
                // gave us constant framerate equal to the average
                span = intervals * FRAME_INTERVAL;
                var fps = _frames / span;
                // reset frame counter and advance the last timestamp ready
                // for the next calculation
                _frames = 0;
                _prevtime += span;
                // store this result in the array
                _array[_fpsIndex] = fps;
                _fpsIndex = (_fpsIndex + 1) % FPS_ARRAY_LENGTH;
            }

            // The sum always divides by 8, so the average reads low until 8 samples have been
            // stored.
            for (var i = 0; i < FPS_ARRAY_LENGTH; i++)
                sum += _array[i];
            // average of samples
            return sum / FPS_ARRAY_LENGTH;
        }
    }
}
