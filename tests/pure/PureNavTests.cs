using System;
using game.physic;
using mono.scene;
using pure.physic;
using pure.refactor.serialize;
using pure.scene.nav.edit;
using pure.scene.nav.serialize;
using pure.scene.nav.solver;
using UnityEngine;
using Xunit;

namespace tests.pure
{
    [Collection("pure")]
    public class PureNavTests
    {
        /// An L-shaped walkable floor: the straight line from one arm to the other leaves it.
        internal static NavGeometry Floor()
        {
            var g = new NavGeometry();
            foreach (var p in new[] { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(10, 0, 4), new Vector3(4, 0, 4),
                         new Vector3(4, 0, 10), new Vector3(0, 0, 10) })
                g.AddVertics(new NavVertex(p));
            g.Trianglize();
            // the triangulation covers the hull; the notch between the arms is marked unwalkable
            var notch = g.FindTriangleUnderPoint(new Vector3(6, 0, 6));
            notch.terrainMode = 1;
            notch.passable = false;
            return g;
        }

        // The managed nav-mesh finds a path (A* then funnel) and survives encode/decode
        [Fact]
        public void NavMesh_FindsPathAndRoundTrips()
        {
            var g = Floor();
            Assert.True(g.numTriangles >= 4);
            var from = new Vector3(9, 0, 2);
            var to = new Vector3(2, 0, 9);
            var criteria = new NavPathCriteria(g, from, to);
            new NavPathSolver(criteria).Caculate();
            var paths = criteria.builder.GetPath();
            Assert.NotEmpty(paths);
            var points = paths[0].path;
            Assert.True(points.Count >= 3, "the path turns at the inner corner");
            Assert.Equal(to.x, points[^1].x, 3);
            Assert.Equal(to.z, points[^1].z, 3);
            foreach (var p in points)
                Assert.True(g.FindTriangleUnderPoint(new Vector3(p.x, 0, p.z)).passable);

            var bytes = new NavMeshEncoder(g, 0).Encode();
            var back = new NavGeometry();
            new NavMeshDecoder(back, bytes).Decode();
            Assert.Equal(g.numTriangles, back.numTriangles);
            Assert.Equal(g.numVertics, back.numVertics);
        }

        // a search cut short by its step limit, whose retry re-aims at the reached triangle nearest
        // the goal, still hands back a route from the start to that re-aimed end
        [Fact]
        public void NavMesh_CutShortSearchStillGivesARoute()
        {
            var g = Floor();
            var from = new Vector3(9, 0, 2);
            var to = new Vector3(2, 0, 9);
            var criteria = new NavPathCriteria(g, from, to);
            new NavPathSolver(criteria, 1).Caculate();
            var paths = criteria.builder.GetPath();
            Assert.NotEmpty(paths);
            var points = paths[0].path;
            Assert.True(points.Count >= 2);
            Assert.Equal(from.x, points[0].x, 3);
            Assert.Equal(from.z, points[0].z, 3);
            Assert.Equal(criteria.destiny.x, points[^1].x, 3);
            Assert.Equal(criteria.destiny.z, points[^1].z, 3);
            Assert.True((criteria.destiny - to).magnitude < (from - to).magnitude, "the end is nearer the goal");
        }

        // a floor of exactly three vertices is one triangle; a vertex on a slanted side leaves the
        // far corner on the outline; a clone keeps the outline of the blocked notch
        [Fact]
        public void NavMesh_SmallSlantedAndClonedFloorsKeepTheirShape()
        {
            var single = new NavGeometry();
            foreach (var p in new[] { new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(0, 0, 4) })
                single.AddVertics(new NavVertex(p));
            single.Trianglize();
            Assert.Equal(1, single.numTriangles);
            Assert.NotNull(single.FindTriangleUnderPoint(new Vector3(1, 0, 1)));

            var slanted = new NavGeometry();
            var corner = new NavVertex(new Vector3(4, 0, 4));
            foreach (var v in new[] { new NavVertex(new Vector3(0, 0, 0)), new NavVertex(new Vector3(2, 0, 2)), corner, new NavVertex(new Vector3(4, 0, 0)) })
                slanted.AddVertics(v);
            slanted.Trianglize();
            Assert.Contains(corner, slanted.Contours());

            var g = Floor();
            g.RecalculateObstacle();
            var clone = (NavGeometry)g.Clone();
            Assert.Single(g.obstacles);
            Assert.Single(clone.obstacles);
            Assert.Equal(g.obstacles[0].Length, clone.obstacles[0].Length);
        }

        // a segment inside the blocked notch is unconnected, one from off the mesh is changed at
        // the point where it enters
        [Fact]
        public void NavMesh_SegmentTestKeepsBlockedAndChangedResults()
        {
            var g = Floor();
            var blocked = new NavConnectionIntersection(g, new Vector3(6, 0, 6), new Vector3(7, 0, 7));
            blocked.Test();
            Assert.Equal(NavIntersectionType.FULL_UNCONNECTION, blocked.result);

            var entering = new NavConnectionIntersection(g, new Vector3(-2, 0, 2), new Vector3(9, 0, 2));
            entering.Test();
            Assert.Equal(NavIntersectionType.CHANGE, entering.result);
            Assert.True((entering.enterPoint - new Vector3(0, 0, 2)).magnitude < 1e-3f);
        }

        // a jump without points yet (the editor adds points after the jump) does not stop the
        // position lookup from finding the jump behind it
        [Fact]
        public void NavMesh_JumpLookupSkipsAJumpWithoutPoints()
        {
            var g = Floor();
            g.jumpManager.AddJump(new NavJump { pathId = 1 });
            var jump = new NavJump { pathId = 2 };
            jump.AddNode(new JumpPoint(2, 0, 2));
            jump.AddNode(new JumpPoint(8, 0, 2));
            g.jumpManager.AddJump(jump);
            var found = g.jumpManager.FindPathByPosition(new Vector3(2, 0, 2));
            Assert.NotNull(found);
            Assert.Equal(2, found.pathId);
        }

        // The native nav library loads the encoded mesh and finds a path the pure side reads
        [Fact]
        public unsafe void NativeNav_LoadsMeshAndFindsPath()
        {
            var bytes = new NavMeshEncoder(Floor(), 0).Encode();
            var rect = new Rect();
            IntPtr nav;
            fixed (byte* data = bytes)
                nav = NavDll.nav_init_scene(data, bytes.Length, ref rect);
            Assert.NotEqual(IntPtr.Zero, nav);
            try
            {
                cpp_vector3 inside = new Vector3(2, 0, 2);
                Assert.True(NavDll.nav_get_triangle_under_pos(nav, ref inside) >= 0);
                Assert.Equal(0, NavDll.nav_get_passable(nav, new Vector3(6, 0, 6)));

                var buffer = new byte[4096];
                var len = buffer.Length;
                int err;
                var across = new cpp_pathfind_context { src = new Vector3(9, 0, 2), dst = new Vector3(6, 0, 6), radius = 0.1f };
                fixed (byte* buf = buffer)
                    err = NavDll.nav_find_path_buffer(nav, across, buf, ref len, null, 0);
                Assert.NotEqual((int)NavError.OK, err);

                var ctx = new cpp_pathfind_context { src = new Vector3(9, 0, 2), dst = new Vector3(1, 0, 2), radius = 0.1f };
                len = buffer.Length;
                fixed (byte* buf = buffer)
                    err = NavDll.nav_find_path_buffer(nav, ctx, buf, ref len, null, 0);
                Assert.Equal((int)NavError.OK, err);

                var points = new System.Collections.Generic.List<PathPoint>();
                fixed (byte* buf = buffer)
                {
                    var reader = new UnSafeByteReaderStruct(buf, 0, len);
                    var count = reader.ReadInt();
                    for (var j = 0; j < count; j++)
                    {
                        var pathReader = reader.ReadStruct();
                        pathReader.ReadInt();
                        pathReader.ReadInt();
                        pathReader.ReadShort();
                        pathReader.ReadShort();
                        var pointCount = pathReader.ReadInt();
                        for (var k = 0; k < pointCount; k++)
                        {
                            PathPoint point = default;
                            point.Read(ref pathReader);
                            points.Add(point);
                        }
                    }
                }

                Assert.True(points.Count >= 2);
                var last = points[^1].ToVec3();
                Assert.Equal(1, last.x, 2);
                Assert.Equal(2, last.z, 2);
            }
            finally
            {
                NavDll.nav_remove_scene(nav);
            }
        }

        // A mono.scene.NaviMesh of the L-shaped floor answers a path round the inner corner,
        // turning at it, and Failure for a destination off the mesh
        [Fact]
        public void NavScene_PathGoesRoundTheInnerCorner()
        {
            var go = new GameObject("navmesh");
            go.SetActive(false);
            go.AddComponent<NaviMesh>().storeData = new NavMeshEncoder(Floor(), 0).Encode();
            go.SetActive(true);
            try
            {
                IPhysicScene scene = go.GetComponent<NaviMesh>().navScene;
                var ctx = new PathFindContext { source = new Vector3(9, 0, 2), destiny = new Vector3(2, 0, 9), radius = 0.1f };
                Assert.Equal(PathFoundResult.Success, scene.FindPath(ctx, out var paths));
                var points = paths[0].GetWaypoints();
                Assert.Equal(3, points.Length);
                Assert.True((points[1] - new Vector3(4, 0, 4)).magnitude < 1e-3f, "turns at the corner");
                Assert.True((points[2] - new Vector3(2, 0, 9)).magnitude < 1e-3f);

                ctx.destiny = new Vector3(12, 0, 2);
                Assert.Equal(PathFoundResult.Failure, scene.FindPath(ctx, out _));
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(go);
            }
        }

        // a dynamic NaviMesh moved off the origin answers in world space: a surface or nearest
        // point lookup off the mesh leaves the world point, and the floor's normal stays up
        [Fact]
        public void NavScene_DynamicAnswersInWorldSpace()
        {
            var go = new GameObject("navmesh");
            go.SetActive(false);
            go.transform.position = new Vector3(100, 0, 0);
            var mesh = go.AddComponent<NaviMesh>();
            mesh.type = NavType.Dynamic;
            mesh.storeData = new NavMeshEncoder(Floor(), 0).Encode();
            go.SetActive(true);
            try
            {
                IPhysicScene scene = mesh.navScene;
                var off = new Vector3(150, 0, 50);
                Assert.Equal(off, scene.GetSurface(off));
                var pos = off;
                var tri = 0;
                Assert.False(scene.TryGetNearestPassablePosition(ref pos, ref tri, 1));
                Assert.Equal(off, pos);
                Assert.True((scene.GetNormal(new Vector3(102, 0, 2)) - Vector3.up).magnitude < 1e-3f);
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(go);
            }
        }
    }
}
