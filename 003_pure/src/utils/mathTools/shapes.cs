/*
 * Defines shapes for hit tests that are compared in 2D through ToVec2. ShapeSegment is a line of
 * given length and thickness, and it can emit its four rectangle corners. ShapeShield is a bar of
 * given width, centred distance ahead of position along the direction orient rotates
 * Vector3.forward to. Each of its Hit overloads first rejects targets on the side of the bar where
 * VectorMath.Sign is negative, then runs a shape-specific test. The segment overload reuses
 * ShapeSegment.HitSegment.
 */
using UnityEngine;

namespace pure.utils.mathTools {
    public struct ShapeSegment {
        public Vector3 position;
        public Vector3 forward;
        public float thickness;
        public float length;

        /// <summary>
        /// Only the direction of forward counts; its magnitude is replaced by length.
        /// </summary>
        public Vector3 end() {
            return position + forward.normalized * length;
        }

        public unsafe void Fill(Vector3[] vertics) {
            fixed (Vector3* p = vertics) {
                Fill(p);
            }
        }

        /// <summary>
        /// Treats the segment as a capsule: hit when the 2D distance between the two segments is
        /// strictly below half the thickness.
        /// </summary>
        public bool HitSegment(Vector3 a, Vector3 b) {
            return LineMath2F.SegmentDistance(a.ToVec2(), b.ToVec2(),
                       position.ToVec2(), end().ToVec2()) < (thickness * 0.5f);
        }

        /// <summary>
        /// Writes four corners, start-p, end-p, end+p and start+p, where p is half the thickness
        /// along the cross product of forward and world up. The buffer must hold at least four
        /// elements.
        /// </summary>
        public unsafe void Fill(Vector3* vertics) {
            var fwd = forward.normalized;
            var p = Vector3.Cross(fwd, Vector3.up) * (thickness * 0.5f);
            var n = fwd * length + position;
            *vertics = position - p;
            vertics[1] = n - p;
            *(vertics + 2) = n + p;
            *(vertics + 3) = position + p;
        }

        public override string ToString() {
            return $"segement(P:{position.ToStringF()}, fwd: {forward.ToStringF()},thick:{thickness},len:{length})";
        }
    }

    public struct ShapeShield {
        public float width;
        public float distance;
        public float orient;
        public Vector3 position;

        /// <summary>
        /// The bar runs from p to q, centred on n, with up perpendicular to fwd in the XZ plane.
        /// </summary>
        public bool Hit(ShapeCircle circle) {
            var fwd = VectorMath
                .Rotate(Vector3.forward, orient);
            var up = new Vector3(-fwd.z, 0, fwd.x);
            var n = position + fwd.normalized * distance;

            var p = n - up.normalized * width * 0.5f;
            var q = n + up.normalized * width * 0.5f;

            if (VectorMath
                    .Sign((circle.position - p).ToVec2(),
                        (q - p).ToVec2()) < 0)
                return false;

            // After the side check, any point of the bar within the radius counts as a hit,
            // including exact contact.
            return VectorMath.DistanceToSegment(
                       circle.position.ToVec2(),
                       p.ToVec2(), q.ToVec2()) <=
                   circle.radius;
        }

        /// <summary>
        /// Tests the bar against a sector of a circle whose cone is sector.angle wide about the
        /// direction sector.orient gives.
        /// </summary>
        public bool Hit(ShapeSector sector) {
            var fwd = VectorMath
                .Rotate(Vector3.forward, orient);
            var up = new Vector3(-fwd.z, 0, fwd.x);
            var n = position + fwd.normalized * distance;

            var p = n - up.normalized * width * 0.5f;
            var q = n + up.normalized * width * 0.5f;

            if (VectorMath
                    .Sign((sector.position - p).ToVec2(),
                        (q - p).ToVec2()) < 0)
                return false;
            var cnt = LineMath2F
                .LineCircleIntersect(
                    p.ToVec2(), q.ToVec2(), sector.position.ToVec2(),
                    sector.radius, out var q1, out var q2);
            // With no crossing between the bar's line and the sector's circle, no part of the arc
            // can reach the bar.
            if (cnt == 0)
                return false;

            var dir = VectorMath
                .Rotate(Vector3.forward, sector.orient)
                .ToVec2();
            var nn = sector.angle * 0.5f;

            var pp = sector.position.ToVec2();
            // A single crossing is a tangent point, tested directly against the half-angle nn.
            if (cnt == 1)
                return VectorMath.DegreeTo(q1 - pp, dir) <=
                       nn;

            // With two crossings, the chord midpoint and both ends are tested, and dir is checked
            // for lying between the ends, since the cone may cover any part of the chord.
            return VectorMath.DegreeTo((q1 + q2) * 0.5f - pp, dir) <=
                   nn ||
                   VectorMath.DegreeTo(q1 - pp, dir) <=
                   nn ||
                   VectorMath.DegreeTo(q2 - pp, dir) <=
                   nn ||
                   (VectorMath.Sign(q1 - pp, dir) * VectorMath.Sign(dir, q2 - pp) > 0 &&
                    VectorMath.Sign(q1 - pp, dir) * VectorMath.Sign(q1 - pp, q2 - pp) > 0);
        }

        public bool Hit(ShapeSegment segment) {
            var fwd = VectorMath
                .Rotate(Vector3.forward, orient);
            var up = new Vector3(-fwd.z, 0, fwd.x);
            var n = position + fwd.normalized * distance;
            var p = n - up.normalized * width * 0.5f;
            var q = n + up.normalized * width * 0.5f;

            if (VectorMath
                    .Sign((segment.position - p).ToVec2(),
                        (q - p).ToVec2()) < 0)
                return false;
            // A segment whose forward points along the shield's facing direction is rejected
            // before any distance test.
            if (Vector3
                    .Dot(segment.forward, fwd) > 0)
                return false;
            return segment.HitSegment(p, q);
        }

        public override string ToString() {
            return $"shield(P:{position.ToStringF()}, rot:{orient}, w:{width}, d:{distance} )";
        }
    }
}
