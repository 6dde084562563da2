/*
 * Estimates download speed as a moving average. Each Update records a sample at most every 0.3
 * seconds into an 8-slot ring buffer, then averages all eight slots. Unfilled slots count as zero:
 * one sample of 800 B/s gives a speed of 100 until more samples arrive.
 */
using UnityEngine;

namespace pure.net {
    public class DownloadSpeed {
        const int CACHE_SIZE = 8;
        const float INTERVAL = 0.3f;
        readonly float[] _speeds = new float[CACHE_SIZE];

        float _prevtime = -1;
        float _prevLoaded;

        int _currentIndex;

        public float speed { get; private set; }

        public void Update(float byteLoaded,float byteTotal) {
            var t = Time.unscaledTime;
            if (_prevtime < 0) {
                // Backdating the previous time on the first call makes that call record a sample
                // at once.
                _prevtime = t - INTERVAL - 1E-5f;
            }

            if (t - _prevtime >= INTERVAL) {
                // Clamped at zero, so a reset or smaller byte count never gives a negative speed.
                float d = Mathf.Max(byteLoaded - _prevLoaded, 0f);
                float nt = t - _prevtime;
                _speeds[_currentIndex % CACHE_SIZE] = d / nt;
                _currentIndex++;

                _prevLoaded = byteLoaded;
                _prevtime = t;
            }

            float sum = 0;
            for (int i = 0; i < CACHE_SIZE; i++) {
                sum += _speeds[i];
            }
            speed = sum / CACHE_SIZE;
        }
        public void Clear() {
            _prevtime = -1;
            _prevLoaded = 0;
            speed = 0;
            for (int i = 0; i < CACHE_SIZE; i++) {
                _speeds[i] = 0;
            }
        }
    }
}
