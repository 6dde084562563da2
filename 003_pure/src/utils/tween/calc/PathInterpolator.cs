/*
 * Moves a Vector3 along a list of waypoints, either on straight segments or on a Catmull-Rom curve
 * through them. Assigning waypoints precomputes each segment's share of the total length into
 * _weights. Interpolate then maps overall time to one segment through calc_path_index and samples
 * inside it, so speed stays roughly even whatever the segment lengths. The start and end arguments
 * of Interpolate are ignored. pathType must be set before waypoints, because the weights are
 * computed at assignment using the pathType current at that moment.
 */
namespace pure.utils.tween.calc
{
    using System.Collections.Generic;
    using UnityEngine;

    public class PathInterpolator : Interpolator<Vector3>
    {
        public EasePathType pathType;
        private IList<Vector3> _waypoints;
        /// <summary>
        /// Length of segment i as a fraction of the whole path, so entries 0..Count-2 sum to 1; the
        /// last slot is kept at 0.
        /// </summary>
        private float[] _weights;

        public float totalDistance { get; private set; }

        /// <summary>
        /// Segment index from the last Interpolate call; the Sample methods leave it unchanged.
        /// </summary>
        public int pathIndex { get; private set; }

        public IList<Vector3> waypoints
        {
            get { return _waypoints; }
            set
            {
                _waypoints = value;
                if (_waypoints == null)
                {
                    return;
                }

                preset_waypoint();
            }
        }

        public Vector3 start
        {
            get { return _waypoints[0]; }
        }

        public Vector3 destiny
        {
            get { return _waypoints[_waypoints.Count - 1]; }
        }

        public override Vector3 Add(Vector3 lhs, Vector3 rhs)
        {
            // Returns rhs unchanged, so no offset is ever combined with path positions.
            return rhs;
        }

        public override Vector3 Interpolate(Vector3 startValue, Vector3 endValue, float time)
        {
            switch (pathType)
            {
                case EasePathType.CATMULLROM:
                    return sample_curves(time);
                default:
                    return sample_lines(time);
            }
        }

        public Vector3 Interpolate(float time)
        {
            var startValue = _waypoints[0];
            var endValue = _waypoints[_waypoints.Count - 1];
            return Interpolate(startValue, endValue, time);
        }

        public void Sample(float t, out int idx, out float w)
        {
            calc_path_index(t, out idx, out w);
        }

        public void Sample(float t, out int idx)
        {
            float _;
            calc_path_index(t, out idx, out _);
        }

        public void Sample(float t, out int idx, out Vector3 p)
        {
            float summ;
            calc_path_index(t, out idx, out summ);

            // Rescales overall t to a local 0..1 position within the segment; this overload always
            // samples a straight line between the two waypoints, whatever pathType is.
            t = (t - summ) / _weights[idx];

            var len = _waypoints.Count - 1;

            var start = _waypoints[Range(idx, len)];

            var destiny = _waypoints[Range(idx + 1, len)];

            p = start + (destiny - start) * t;
        }

        private Vector3 sample_lines(float time)
        {
            int idx;
            float summ;
            calc_path_index(time, out idx, out summ);
            pathIndex = idx;
            // Example: waypoints at x=0, 1 and 3 give weights 1/3 and 2/3; time 0.5 lands in
            // segment 1 with summ 1/3, so t=0.25 and the point is x=1.5.
            var t = (time - summ) / _weights[idx];

            var len = _waypoints.Count - 1;

            var start = _waypoints[Range(idx, len)];

            var destiny = _waypoints[Range(idx + 1, len)];

            return start + (destiny - start) * t;
        }

        private Vector3 sample_curves(float time)
        {
            int idx;
            float summ;
            calc_path_index(time, out idx, out summ);
            pathIndex = idx;
            var t = (time - summ) / _weights[idx];

            var len = _waypoints.Count - 1;

            // Range clamps neighbour indices, so at either end the missing neighbour repeats the
            // first or last waypoint.
            Vector3 p0 = _waypoints[Range(idx - 1, len)];

            Vector3 p1 = _waypoints[Range(idx, len)];

            Vector3 p2 = _waypoints[Range(idx + 1, len)];

            Vector3 p3 = _waypoints[Range(idx + 2, len)];

            return calmullrom(p0, p1, p2, p3, t);
        }

        /// <summary>
        /// Walks the segments, adding weights until time falls inside one, and returns that
        /// segment's index and the sum of the weights before it. Past the end it returns the last
        /// segment without adding its weight, so local t goes above 1 and extrapolates beyond the
        /// final point; a negative time likewise extrapolates before the start.
        /// </summary>
        private void calc_path_index(float time, out int pindex, out float sumWeight)
        {
            int idx = 0;
            var summ = 0f;
            for (int i = 0, len = _waypoints.Count - 1; i < len; i++)
            {
                idx = i;
                if (time < summ + _weights[i])
                {
                    break;
                }

                if (i == len - 1)
                {
                    continue;
                }

                summ += _weights[i];
            }

            pindex = idx;
            sumWeight = summ;
        }

        private void preset_waypoint()
        {
            // Two or fewer points leave nothing for a curve to shape, so they use straight-line
            // lengths.
            if (pathType == EasePathType.LINE || _waypoints.Count <= 2)
            {
                calc_straightline();
                return;
            }

            calc_curvse();
        }

        private float[] get_weights()
        {
            // Reuses the existing array whenever it is at least as long as the waypoint list.
            if (_weights == null || _weights.Length < _waypoints.Count)
            {
                _weights = new float[_waypoints.Count];
            }

            return _weights;
        }

        private void calc_straightline()
        {
            var newLength = _waypoints.Count;

            _weights = get_weights();

            var totalLength = 0f;
            var len = newLength - 1;
            for (var i = 0; i < len; i++)
            {
                _weights[i] = Vector3.Distance(_waypoints[i], _waypoints[i + 1]);
                totalLength += _weights[i];
            }

            totalDistance = totalLength;

            // Stores the reciprocal so the loop below normalises each weight by multiplying.
            totalLength = 1 / totalLength;

            for (var i = 0; i < len; i++)
            {
                _weights[i] *= totalLength;
            }

            _weights[newLength - 1] = 0;
        }

        private void calc_curvse()
        {
            var newLength = _waypoints.Count;

            _weights = get_weights();

            var totalLength = 0f;

            int len = newLength - 1;

            for (int i = 0; i < len; i++)
            {
                _weights[i] = 0;

                Vector3 p0 = _waypoints[Range(i - 1, len)];

                Vector3 p1 = _waypoints[Range(i, len)];

                Vector3 p2 = _waypoints[Range(i + 1, len)];

                Vector3 p3 = _waypoints[Range(i + 2, len)];

                // Sampling starts at the segment's own start (t=0), so the first distance the loop
                // adds is zero.
                Vector3 lastPos = calmullrom(p0, p1, p2, p3, 0f, .5f);

                // Approximates each curve segment's arc length by summing 20 chords between 21
                // points from t=0 to t=1.
                for (int j = 0; j <= Mathf.FloorToInt(20f); j++)
                {
                    float newTime = j / (float)Mathf.FloorToInt(20f);

                    Vector3 thisPos = calmullrom(p0, p1, p2, p3, newTime, .5f);

                    _weights[i] += Vector3.Distance(thisPos, lastPos);

                    lastPos = thisPos;
                }

                totalLength += _weights[i];
            }

            totalDistance = totalLength;

            totalLength = 1 / totalLength;

            for (int i = 0; i < len; i++)
                _weights[i] *= totalLength;

            _weights[newLength - 1] = 0;
        }

        /// <summary>
        /// Clamps an index into 0..max and returns 0 when max is 0 or less: Range(-1, 3) is 0 and
        /// Range(5, 3) is 3.
        /// </summary>
        private static int Range(int t, int max)
        {
            if (t < 0 || max <= 0)
            {
                return 0;
            }

            if (t > max)
            {
                return max;
            }

            return t;
        }

        /// <summary>
        /// Uniform Catmull-Rom segment from p1 (t=0) to p2 (t=1), with p0 and p3 shaping the
        /// tangents. The default alpha of 0.5 is the usual one-half factor; any other value scales
        /// the whole point rather than changing the parameterisation.
        /// </summary>
        private static Vector3 calmullrom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t, float alpha = 0.5f)
        {
            return alpha * ((2.0f * p1) + (-p0 + p2) * t +
                            (2.0f * p0 - 5.0f * p1 + 4 * p2 - p3) * t * t +
                            (-p0 + 3.0f * p1 - 3.0f * p2 + p3) * t * t * t);
        }
    }
}
