/*
 * Traces a ray through the triangle mesh in the x-z plane, one triangle at a time. Each
 * CalcReflect step finds the edge the remaining segment leaves through. It crosses that edge when
 * the triangle beyond is passable, and otherwise reflects off it, backing away by the ray radius.
 * CalcData carries the state by ref until the distance runs out or the iteration cap is reached.
 * One Raycast overload returns every bounce plus the end point; the other returns only the final
 * state.
 */
using System.Collections.Generic;
using UnityEngine;
using pure.utils.mathTools;

namespace pure.scene.nav.edit
{
    public class NavPhysics
    {
        /// <summary>
        /// pos and distance hold the ray's position and remaining length. inEdge is the edge last
        /// crossed or bounced off, while lastHitEdge and lastHitNormal keep the latest bounce
        /// through later crossings.
        /// </summary>
        struct CalcData
        {
            internal bool hit;
            internal Vector2 dir;
            internal float distance;
            internal NavEdge inEdge;
            internal NavTriangle inTri;
            internal Vector2 project;
            internal Vector2 hitNrm;
            internal Vector2 pos;
            internal float radius;
            internal NavEdge lastHitEdge;
            internal Vector2 lastHitNormal;
        }
        
        public struct NavPhysicHit
        {
            public bool hit;
            public NavEdge edge;
            public Vector2 hitNormal;
            public Vector2 pos;
            public NavTriangle tri;
            public Vector2 project;
        }
        
        private NavGeometry _navigator;

        /// <summary>
        /// Static buffer shared by all instances; the array overload copies it out and clears it
        /// before returning.
        /// </summary>
        private static List<NavPhysicHit> helpHits = new List<NavPhysicHit>();

        public NavPhysics(NavGeometry navigator)
        {
            _navigator = navigator;
        }
        
        /// <summary>
        /// Raycast with long distance!!
        /// </summary>
        /// <param name="ray"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public NavPhysicHit[] Raycast(
            NavRay ray,
            float length)
        {
            if (length <= 0)
                return new NavPhysicHit[0];
            var data = PrepareCalcData(ray, length);
            var iteration = 0;
            if (data.inTri == null)
            {
                Debug.LogWarning("no triangle found under position: " + ray.pos);
                return new NavPhysicHit[0];
            }
            while (data.distance > 0)
            {
                CalcReflect(ref data);
                // Records a bounce or the final position. Clearing hit matters because the
                // no-crossing step in CalcReflect leaves the flag as it was, so a bounce would
                // otherwise be reported a second time at the end.
                if (data.hit || data.distance <= 0)
                {
                    var hit = new NavPhysicHit
                    {
                        hitNormal = data.hitNrm,
                        pos = data.pos,
                        edge = data.inEdge,
                        hit = data.hit,
                        tri = data.inTri,
                        project = data.project
                    };
                    helpHits.Add(hit);
                    data.hit = false;
                }
                // The post-increment check allows at most 102 CalcReflect calls, which stops a ray
                // that keeps bouncing between walls.
                if (iteration++ > 100)
                {
                    break;
                }
            }
            var hits = helpHits.ToArray();
            helpHits.Clear();
            return hits;
        }

        /// <summary>
        /// Test raycast
        /// </summary>
        /// <param name="ray"></param>
        /// <param name="length"></param>
        /// <param name="hit"></param>
        /// <returns></returns>
        public bool Raycast(
            NavRay ray,
            float length,
            out NavPhysicHit hit)
        {
            hit = new NavPhysicHit();
            if (length <= 0)
                return false;
            var data = PrepareCalcData(ray, length);
            var iteration = 0;
            if (data.inTri == null)
            {
                Debug.LogWarning("no triangle found under position: " + ray.pos);
                return false;
            }
            while (data.distance > 0)
            {
                CalcReflect(ref data);
                if (data.hit || data.distance <= 0)
                {
                    data.hit = false;
                }
                if (iteration++ > 100)
                {
                    break;
                }
            }

            // hit tells whether any wall was bounced off along the way, not what the last step
            // did; the method returns true whenever a start triangle was found.
            hit.hit = data.lastHitEdge != null;
            hit.pos = data.pos;
            hit.tri = data.inTri;
            hit.edge = data.inEdge;
            hit.hitNormal = data.hitNrm;
            hit.project = data.project;

            return true;
        }

        private CalcData PrepareCalcData(NavRay ray, float length)
        {
            var data = new CalcData
            {
                dir = ray.dir.normalized,
                distance = length,
                pos = ray.pos,
                radius = ray.radius,
                
            };
            // A triangle passed in with the ray skips the mesh lookup; the Vector2 position is
            // looked up as x and z.
            data.inTri = ray.tri ?? _navigator.FindTriangleUnderPoint(data.pos);
            return data;
        }

        private void CalcReflect(ref CalcData data)
        {
            var curTri = data.inTri ?? _navigator.FindTriangleUnderPoint(data.pos);
            Vector2 interPoint = Vector2.zero;
            var nHitEdge = default(NavEdge);
            var endPoint = data.pos + data.dir * data.distance;
            for (int i = 0; i < 3; i++)
            {
                // The edge the ray is sitting on after the previous step is skipped, because a
                // segment starting on it would intersect it again at its own start.
                if (curTri.edges[i] != data.inEdge &&
                    curTri.edges[i].Intersection(data.pos, endPoint, out interPoint))
                {
                    nHitEdge = curTri.edges[i];
                    break;
                }
            }
            if (nHitEdge != null)
            {
                var tri = nHitEdge.GetOtherTriangle(curTri);
                if (tri != null && tri.passable)
                {
                    data.distance -= (data.pos - interPoint).magnitude;
                    data.pos = interPoint;
                    data.inEdge = nHitEdge;
                    data.hit = false;
                    data.inTri = tri;
                }
                else
                {
                    // Perpendicular of the edge direction in x-z, with its sign set by which side
                    // of the edge curTri is on. For start (0,0), end (1,0) and curTri as leftTri,
                    // it is (0,1).
                    var projectNrm = nHitEdge.leftTri == curTri ? new Vector2(nHitEdge.start.z - nHitEdge.end.z, nHitEdge.end.x - nHitEdge.start.x) :
                        new Vector2(nHitEdge.end.z - nHitEdge.start.z, nHitEdge.start.x - nHitEdge.end.x);
                    var dist = (data.pos - interPoint).magnitude;
                    // The position is pulled back by radius along the old direction, so radius is
                    // added back to the remaining length. With 5 left, a wall 3 away and radius
                    // 0.5, 2.5 remains.
                    data.distance = data.distance - dist + data.radius;
                    var ref_ = Vector2.Reflect(data.dir.normalized, projectNrm.normalized);
                    var nDir = ref_.normalized;
                    var nPos = interPoint - data.dir * data.radius;
                    data.pos = nPos;
                    data.dir = nDir;
                    data.inEdge = nHitEdge;
                    data.lastHitEdge = nHitEdge;
                    data.lastHitNormal = projectNrm.normalized;
                    data.inTri = curTri;
                    data.hitNrm = projectNrm;
                    data.hit = true;
                }
            }
            else
            {
                data.pos += data.dir * data.distance;
                data.distance = 0;
                data.inTri = curTri;
                
                // After any bounce, project is the final position dropped onto the last wall's
                // line and pushed out by radius along its unit normal.
                if (data.lastHitEdge != null)
                {
                    var edge = data.lastHitEdge;
                    var v0 = new Vector2(edge.start.x, edge.start.z);
                    var projectV = new Vector2(edge.end.x, edge.end.z) - v0;
                    var offsetV = data.pos - v0;
                    data.project = offsetV.Projection(projectV) + v0 + (data.lastHitNormal * data.radius);
                }
                
            }
        }
    }
}
