/*
 * Draws a strip of the sprite that travels around the outline of the image's drawing rectangle.
 * Update marks the vertices dirty every frame. OnPopulateMesh turns speed times Time.time into a
 * distance and picks the forward or reversed corner order by its sign. sample then finds that
 * point on the closed outline. fill_fwd extrudes a band thickness wide along the outline for
 * length units from there, with mitred bends at each corner it passes.
 */
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;
using pure.utils.debug;
using pure.utils.mathTools;

namespace pure.ui
{
    public abstract class UIGhostTail_Dll : ImageCore
    {
        /// <summary>
        /// Corner orders for positive and negative travel. backward reverses the direction around
        /// the outline.
        /// </summary>
        private static int[] forwards = new[] { 0, 1, 2, 3 };
        private static int[] backward = new[] { 3, 2, 1, 0 };

        /// <summary>
        /// Total length of the closed outline through _corners, set by update_waypoints.
        /// </summary>
        private float _perimeter;

        public float speed = 100;
        public float length = 40;
        public float thickness = 20;

        private Vector2[] _corners = new Vector2[4];

        private Vector2 calc_corner(int idx)
        {
            // Wraps any index into range and builds that corner from the drawing dimensions. For
            // example, -1 becomes 3 and 5 becomes 1.
            while (idx < 0)
            {
                idx += _corners.Length;
            }

            if (idx >= _corners.Length)
            {
                idx %= _corners.Length;
            }

            var size = GetDrawingDimensions(false);

            switch (idx)
            {
                case 0: return new Vector2(size.x, size.y);
                case 1: return new Vector2(size.x, size.w);
                case 2: return new Vector2(size.z, size.w);
                case 3: return new Vector2(size.z, size.y);
            }

            return Vector2.zero;
        }

        private void update_waypoints(int[] direction)
        {
            // The array is reallocated only when the length of the direction array differs.
            if (null == _corners || _corners.Length != direction.Length)
            {
                _corners = new Vector2[direction.Length];
            }

            for (int i = 0; i < direction.Length; i++)
            {
                _corners[i] = calc_corner(direction[i]);
            }

            _perimeter = 0;

            // The sum includes the closing edge from the last corner back to the first.
            for (int i = 0; i < _corners.Length; i++)
            {
                var next = (i + 1) % _corners.Length;
                _perimeter += Vector2.Distance(_corners[i], _corners[next]);
            }
        }

        private Vector2 get_corner(int idx)
        {
            while (idx < 0)
            {
                idx += _corners.Length;
            }

            if (idx >= _corners.Length)
            {
                idx %= _corners.Length;
            }

            return _corners[idx];
        }


        private void sample(float pass, out int idx, out Vector2 p)
        {
            // Mathf.Repeat wraps the distance into [0, _perimeter), then the edges are walked in
            // order, subtracting each length until the remainder fits. For example, with edge
            // lengths 50, 100, 50, 100 (perimeter 300), a pass of 370 wraps to 70, skips the first
            // edge leaving 20, and lands 20 units along the second edge with idx 1.
            pass = Mathf.Repeat(pass, _perimeter);
            idx = 0;
            p = Vector2.zero;
            for (int i = 0; i < _corners.Length; i++)
            {
                var next = (i + 1) % _corners.Length;
                var pat = Vector2.Distance(_corners[i], _corners[next]);
                if (pass <= pat)
                {
                    idx = i;
                    p = Vector2.Lerp(_corners[i], _corners[next], pass / pat);

                    return;
                }

                pass -= pat;
            }
        }

        #region Unity Event

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();

            if (activeSprite)
            {
                // A negative product is made positive and the corner order is reversed, so a
                // negative speed runs the strip the other way.
                var speed_time = speed * Time.time;
                if (speed_time < 0)
                {
                    speed_time = -speed_time;
                    update_waypoints(backward);
                }
                else
                {
                    update_waypoints(forwards);
                }

                sample(speed_time, out var idx, out var pos);

                fill_fwd(vh, idx, pos);
            }
        }

        private Vector2 get_uv(float t, float y)
        {
            // Maps t and y, each from 0 to 1, across the sprite's outer UV rectangle.
            var v = DataUtility.GetOuterUV(activeSprite);
            return new Vector2(v.x + (v.z - v.x) * t, v.y + (v.w - v.y) * y);
        }

        private void fill_fwd(VertexHelper vh, int idx, Vector2 start)
        {
            int forSafe = 0;
            float ext = thickness * 0.5f;

            // The head's width runs perpendicular to the line from start back to the first corner
            // of the edge that sample found.
            Vector2 firstEdge = get_corner(idx) - start;
            Vector2 normal = VectorMath.GetPerp(firstEdge.normalized);
            Vector2 from_l = start + normal * ext;
            Vector2 from_r = start - normal * ext;

            vh.AddVert(from_l, color, get_uv(0, 0));
            vh.AddVert(from_r, color, get_uv(0, 1));

            // pre_l is the centre-line point the strip has reached. acc_len is the length still to
            // draw, and used_len is the length drawn so far, which sets the texture coordinate at
            // each corner.
            Vector2 pre_l = start;
            float acc_len = length;
            float used_len = 0f;
            // forSafe caps the walk at 100 corners.
            while ((++forSafe) <= 100)
            {
                Vector2 targetPos = get_corner(idx + 1);
                float d = Vector2.Distance(pre_l, targetPos);
                // If the next corner is farther than the remaining length, the tail ends partway
                // along this edge. For example, with length 40 and a corner 25 away, the first
                // pass bends there and acc_len becomes 15; on the next edge the tail ends 15 units
                // along.
                if (d > acc_len)
                {
                    //最后一个点了
                    Vector2 start2 = pre_l;
                    Vector2 dir2 = (targetPos - pre_l).normalized;
                    Vector2 tail_l = start2 + dir2 * acc_len;

                    Vector2 toTarget = targetPos - pre_l;
                    Vector2 normalTail = VectorMath.GetPerp(toTarget.normalized);
                    Vector2 tal = tail_l + normalTail * ext;
                    Vector2 tar = tail_l - normalTail * ext;

                    // Each step adds a pair of vertices, so currentVertCount / 2 - 1 is the index
                    // of the previous pair. The two triangles join that pair to the pair just
                    // added: with 4 vertices they use indices 2, 3, 4 and 5.
                    var lastIdx = vh.currentVertCount / 2 - 1;
                    vh.AddVert(tal, color, get_uv(1, 1));
                    vh.AddVert(tar, color, get_uv(1, 0));

                    var idxl = lastIdx * 2;
                    var idxr = lastIdx * 2 + 1;
                    var idxl1 = lastIdx * 2 + 2;
                    var idxr1 = lastIdx * 2 + 3;

                    vh.AddTriangle(idxl, idxr, idxl1);
                    vh.AddTriangle(idxl1, idxr1, idxl);

                    return;
                }

                Vector2 outgoing = get_corner(idx + 2) - targetPos;
                Vector2 normalPre = outgoing.normalized;

                Vector2 incoming = targetPos - pre_l;
                // The offset direction is perpendicular to the sum of the outgoing and incoming
                // unit directions, which points it along the bend's bisector. Scaling by 1.414
                // (about √2) keeps the band's width across a right-angle corner.
                normal = VectorMath.GetPerp(normalPre + incoming.normalized);
                Vector2 normal1 = (normal = normal.normalized) * -1.414f;
                var ntel = targetPos + normal1 * ext;
                var ntel1 = targetPos - normal1 * ext;

                var currentVertCount = vh.currentVertCount / 2 - 1;
                // texY is the fraction of length already covered on reaching this corner.
                var texY = (used_len + d) / length;
                vh.AddVert(ntel, color, get_uv(texY, 0));
                vh.AddVert(ntel1, color, get_uv(texY, 1));

                var pIdxl = currentVertCount * 2;
                var pIdxr = currentVertCount * 2 + 1;
                var pIdxl1 = currentVertCount * 2 + 3;
                var pIdxr1 = currentVertCount * 2 + 2;

                vh.AddTriangle(pIdxl, pIdxr, pIdxl1);
                vh.AddTriangle(pIdxl1, pIdxr1, pIdxl);
                pre_l = targetPos;
                acc_len -= d;
                used_len += d;
                idx++;
            }
        }

        protected void Update()
        {
            // Marking the vertices dirty every frame makes OnPopulateMesh run again, so the strip
            // follows Time.time.
            SetVerticesDirty();
        }

        #endregion
    }
}
