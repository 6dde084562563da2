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
        static NavGeometry Floor()
        {
            var g = new NavGeometry();
            foreach (var p in new[] { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(10, 0, 4), new Vector3(4, 0, 4),
                         new Vector3(4, 0, 10), new Vector3(0, 0, 10) })
                g.AddVertics(new NavVertex(p));
            g.Trianglize();
            // the triangulation covers the hull; the notch between the arms is marked unwalkable
            g.FindTriangleUnderPoint(new Vector3(6, 0, 6)).passable = false;
            return g;
        }

        // job 15: the managed nav-mesh finds a path (A* then funnel) and survives encode/decode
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
    }
}
