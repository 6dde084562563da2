using System;
using UnityEngine;

namespace pure.utils.mathTools
{
    public class LineMath2F
    {
        /// <summary>
        /// Solves a + tNorm(b - a) = c + uNorm(d - c), with segment ends counting as hits. Parallel
        /// and collinear segments report no hit, even when they overlap. Example: a(0,0), b(2,0),
        /// c(1,-1), d(1,1) give tNorm = uNorm = 0.5 and the point (1,0).
        /// </summary>
        public static bool SegmentsIntersect(Vector2 a, Vector2 b, Vector2 c, Vector2 d, out Vector2 intersection)
        {
            float r = VectorMath.Cross(b - a, d - c);
            // The test is for exact zero, so nearly parallel pairs pass and divide by a tiny r.
            if (r.Equals(0) == false)
            {
                float u = VectorMath.Cross(d - c, a - c);
                float t = VectorMath.Cross(b - a, a - c);

                float tNorm = u / r;
                float uNorm = t / r;

                if (tNorm >= 0 && tNorm <= 1 &&
                    uNorm >= 0 && uNorm <= 1)
                {
                    intersection = a + (b - a) * tNorm;
                    return true;
                }
            }

            intersection = Vector2.zero;
            return false;
        }

        /// <summary>
        /// This function is used to check whether the 2 segments AB and CD intersect.
        ///   points A and B belong to segment 1
        ///   points C and D belong to segment 2
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        /// <param name="d"></param>
        /// <returns></returns>
        public static bool SegmentsIntersect(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float r = VectorMath.Cross(b - a, d - c);
            if (r.Equals(0) == false)
            {
                float u = VectorMath.Cross(d - c, a - c);
                float t = VectorMath.Cross(b - a, a - c);

                float tNorm = u / r;
                float uNorm = t / r;

                if (tNorm >= 0 && tNorm <= 1 &&
                    uNorm >= 0 && uNorm <= 1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This function is used to return distance between 2 segments of AB and CD.
        ///   points A and B belong to segment 1
        ///   points C and D belong to segment 2
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        /// <param name="d"></param>
        /// <returns></returns>
        public static float SegmentDistance(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            // When segments do not cross, the nearest pair always includes an endpoint, so the
            // four endpoint-to-segment distances are enough. Overlapping collinear segments also
            // come out as 0 this way.
            if (SegmentsIntersect(a, b, c, d))
            {
                return 0;
            }

            return (float)Math.Sqrt(Math.Min(Math.Min(Math.Min(
                Math.Min(float.MaxValue, VectorMath.SqrDistanceToSegment(a, c, d)),
                VectorMath.SqrDistanceToSegment(b, c, d)),
                VectorMath.SqrDistanceToSegment(c, a, b)),
                VectorMath.SqrDistanceToSegment(d, a, b)));
        }

        /// <summary>
        /// Check if two lines are intersecting.
        /// Returns false if they are parallel.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        /// <param name="d"></param>
        /// <returns></returns>
        public static bool LineIntersect(Vector2 a, Vector2 b, Vector2 c, Vector2 d, out Vector2 intersection)
        {
            // These are infinite lines, so tNorm is not limited to 0..1.
            float r = VectorMath.Cross(b - a, d - c);
            if (r.Equals(0) == false)
            {
                float u = VectorMath.Cross(d - c, a - c);
                float tNorm = u / r;
                intersection = a + (b - a) * tNorm;

                return true;
            }

            intersection = Vector2.zero;
            return false;
        }
        /// <summary>
        /// Check if two lines are intersecting.
        /// Returns false if they are parallel.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        /// <param name="d"></param>
        /// <returns></returns>
        public static bool LineIntersect(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float r = VectorMath.Cross(b - a, d - c);
            if (r.Equals(0) == false)
            {
                return true;
            }
            return false;
        }

        public static bool LineIntersect(Line a, Line b, out Vector2 inter)
        {
            float r = VectorMath.Cross(b.direction, a.direction);
            inter = Vector2.zero;
            if (r.Equals(0f) == false)
            {
                inter = a.point + a.direction * (VectorMath.Cross(a.point - b.point, b.direction) / r);
                return true;
            }

            return false;
        }

        /// <summary>
        /// H is the foot of the perpendicular from p onto line AB. Returns 0 when the line misses
        /// the circle; otherwise returns 2, with the points at sqrt(radius² - |HP|²) either side of
        /// H. A tangent line yields two equal points.
        /// </summary>
        public static int LineCircleIntersect(Vector2 a, Vector2 b, Vector2 p, float radius,
            out Vector2 segA, out Vector2 segB)
        {
            segA = segB = Vector2.zero;
            Vector2 H = VectorMath.Projection(p - a, b - a) + a;
            segA = (H - p);
            float magHP = segA.sqrMagnitude;
            // Squared lengths on both sides avoid a square root.
            if (magHP > radius.Sqr())
            {
                return 0;
            }

            float magPB = Mathf.Sqrt(radius.Sqr() - magHP);
            segA = (b - a);
            Vector2 dirAB = segA.normalized;
            segA = H - dirAB * magPB;
            segB = H + dirAB * magPB;
            return 2;
        }

        /// <summary>
        /// Returns a bit mask: 1 when segA lies on AB, 2 when segB does, 3 for both. A point off
        /// the segment is set to zero. Example: p(0,0), radius 1, a(0,0), b(2,0) give segA (-1,0)
        /// off the segment and segB (1,0), so the result is 2.
        /// </summary>
        public static int SegmentCircleIntersect(Vector2 a, Vector2 b, Vector2 p, float radius,
            out Vector2 segA,
            out Vector2 segB)
        {
            segA = Vector2.zero;
            segB = Vector2.zero;
            var projPAB = VectorMath.Projection(p - a, b - a) + a;
            var delta_HP = projPAB - p;
            float magHP = delta_HP.sqrMagnitude;
            if (magHP > radius.Sqr())
            {
                return 0;
            }

            float magPB = (float)Math.Sqrt(radius.Sqr() - magHP);
            delta_HP = (b - a);
            Vector2 dirAB = delta_HP.normalized;
            int type = 0;
            segA = projPAB - dirAB * magPB;
            float numerator = VectorMath.Dot(segA - a, b - a);
            var denominator = b - a;
            // t is the position of segA along AB, 0 at a and 1 at b, ends included.
            var t = numerator / denominator.sqrMagnitude;
            if (t >= 0f && t <= 1f)
            {
                type |= 1;
            }
            else segA = Vector2.zero;

            segB = projPAB + dirAB * magPB;
            float numeratorSegd = VectorMath.Dot(segB - a, b - a);
            var denominatorSeg = b - a;
            t = numeratorSegd / denominatorSeg.sqrMagnitude;
            if (t >= 0f && t <= 1f)
            {
                type |= 2;
            }
            else segB = Vector2.zero;
            return type;
        }
    }
}
