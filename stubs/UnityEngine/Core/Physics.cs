// Stand-in for the Unity engine: Physics raycasts over the colliders of the scene (capsule and mesh colliders are hit
// for real), Collider, CapsuleCollider, MeshCollider, Collider2D and RaycastHit.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Physics.RaycastAll asks each enumerated collider whose layer is in the mask for a hit, and
    /// Physics.Raycast keeps the nearest; capsules and meshes compute real hits, while the base
    /// Collider never reports one.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int triangleIndex { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>
        /// The base bounds is a zero-size box at the transform's position, unlike Unity, where
        /// bounds covers the collider's shape.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!enabled || !gameObject.activeInHierarchy) return false;
            if (!Intersect(ray, maxDistance, out hitInfo) || hitInfo.distance > maxDistance) return false;
            hitInfo.collider = this;
            return true;
        }

        // ray in world space; the hit's point, normal and distance are filled
        internal virtual bool Intersect(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            return false;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        // 0: X, 1: Y, 2: Z
        public int direction { get; set; } = 1;

        private void World(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = transform.lossyScale;
            float axisScale = Math.Abs(s[direction]);
            float other = 0f;
            for (int i = 0; i < 3; i++) if (i != direction) other = Math.Max(other, Math.Abs(s[i]));
            r = radius * other;
            float half = Math.Max(0f, height * axisScale / 2f - r);
            Vector3 axis = Vector3.zero;
            axis[direction] = 1f;
            Vector3 c = transform.TransformPoint(center);
            Vector3 d = transform.TransformDirection(axis) * half;
            a = c - d;
            b = c + d;
        }

        public override Bounds bounds
        {
            get
            {
                World(out Vector3 a, out Vector3 b, out float r);
                var bo = new Bounds(a, Vector3.zero);
                bo.Encapsulate(b);
                bo.Expand(2f * r);
                return bo;
            }
        }

        internal override bool Intersect(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            World(out Vector3 a, out Vector3 b, out float r);
            float best = float.PositiveInfinity;
            // the cylinder between a and b
            Vector3 ab = b - a, ao = ray.origin - a;
            float abab = Vector3.Dot(ab, ab);
            if (abab > 1e-12f)
            {
                Vector3 dPerp = ray.direction - ab * (Vector3.Dot(ray.direction, ab) / abab);
                Vector3 oPerp = ao - ab * (Vector3.Dot(ao, ab) / abab);
                float qa = Vector3.Dot(dPerp, dPerp), qb = 2f * Vector3.Dot(dPerp, oPerp), qc = Vector3.Dot(oPerp, oPerp) - r * r;
                float disc = qb * qb - 4f * qa * qc;
                if (qa > 1e-12f && disc >= 0f)
                {
                    float t = (-qb - (float)Math.Sqrt(disc)) / (2f * qa);
                    float along = Vector3.Dot(ray.GetPoint(t) - a, ab) / abab;
                    if (t >= 0f && along >= 0f && along <= 1f) best = t;
                }
            }
            best = Math.Min(best, SphereHit(ray, a, r));
            best = Math.Min(best, SphereHit(ray, b, r));
            if (float.IsInfinity(best)) return false;
            Vector3 p = ray.GetPoint(best);
            float u = abab > 1e-12f ? Mathf.Clamp01(Vector3.Dot(p - a, ab) / abab) : 0f;
            hit.point = p;
            hit.normal = (p - (a + ab * u)).normalized;
            hit.distance = best;
            return true;
        }

        private static float SphereHit(Ray ray, Vector3 c, float r)
        {
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), cc = Vector3.Dot(oc, oc) - r * r;
            float disc = b * b - cc;
            if (disc < 0f) return float.PositiveInfinity;
            float t = -b - (float)Math.Sqrt(disc);
            // A ray starting inside a cap sphere takes the exit point and hits the capsule, unlike
            // Unity, where a raycast misses any collider its origin is inside.
            if (t < 0f) t = -b + (float)Math.Sqrt(disc);
            return t < 0f ? float.PositiveInfinity : t;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// convex is stored but ignored, since Intersect always tests the triangles, unlike Unity,
        /// where a convex MeshCollider acts as its convex hull.
        /// </summary>
        public bool convex { get; set; }

        public override Bounds bounds
        {
            get
            {
                Vector3[] v = sharedMesh != null ? sharedMesh.vertices : null;
                if (v == null || v.Length == 0) return new Bounds(transform.position, Vector3.zero);
                Matrix4x4 m = transform.localToWorldMatrix;
                var b = new Bounds(m.MultiplyPoint3x4(v[0]), Vector3.zero);
                for (int i = 1; i < v.Length; i++) b.Encapsulate(m.MultiplyPoint3x4(v[i]));
                return b;
            }
        }

        // Moller-Trumbore over the mesh's triangles, in world space
        internal override bool Intersect(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            if (sharedMesh == null) return false;
            Vector3[] v = sharedMesh.vertices;
            int[] tri = sharedMesh.triangles;
            if (v == null || tri == null) return false;
            Matrix4x4 m = transform.localToWorldMatrix;
            var w = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) w[i] = m.MultiplyPoint3x4(v[i]);
            float best = float.PositiveInfinity;
            int bestTri = -1;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                Vector3 p0 = w[tri[i]], e1 = w[tri[i + 1]] - p0, e2 = w[tri[i + 2]] - p0;
                Vector3 pv = Vector3.Cross(ray.direction, e2);
                float det = Vector3.Dot(e1, pv);
                // Only near-parallel triangles are skipped, so faces are hit from both sides,
                // unlike Unity, whose raycasts skip mesh back faces unless
                // Physics.queriesHitBackfaces is set.
                if (Math.Abs(det) < 1e-12f) continue;
                float inv = 1f / det;
                Vector3 tv = ray.origin - p0;
                float u = Vector3.Dot(tv, pv) * inv;
                if (u < 0f || u > 1f) continue;
                Vector3 qv = Vector3.Cross(tv, e1);
                float vv = Vector3.Dot(ray.direction, qv) * inv;
                if (vv < 0f || u + vv > 1f) continue;
                float t = Vector3.Dot(e2, qv) * inv;
                if (t >= 0f && t < best) { best = t; bestTri = i / 3; }
            }
            if (bestTri < 0) return false;
            Vector3 a = w[tri[bestTri * 3]];
            hit.point = ray.GetPoint(best);
            hit.normal = Vector3.Cross(w[tri[bestTri * 3 + 1]] - a, w[tri[bestTri * 3 + 2]] - a).normalized;
            hit.distance = best;
            hit.triangleIndex = bestTri;
            return true;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public static class Physics
    {

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] all = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = default;
            if (all.Length == 0) return false;
            hitInfo = all[0];
            foreach (RaycastHit h in all) if (h.distance < hitInfo.distance) hitInfo = h;
            return true;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (Object o in World.Enumerate(typeof(Collider), false))
            {
                var c = (Collider)o;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.Raycast(ray, out RaycastHit h, maxDistance)) hits.Add(h);
            }
            return hits.ToArray();
        }
    }
}
