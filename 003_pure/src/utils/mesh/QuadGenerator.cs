/*
 * Builds flat grid meshes of segX by segY cells. Vertices are laid out row by row, with segX+1 of
 * them per row. UVs are spread evenly inside a margin of uvBias on each side. Each cell becomes
 * two triangles, whose six indices sit at slot (row*segX+col)*6. The Mesh-producing Generate
 * overloads put the grid on the XZ plane from the origin and upload it into a Unity Mesh, while
 * Generator appends the same kind of grid in the XY plane over a given rectangle to caller-owned
 * lists.
 */
using System.Collections.Generic;
using pure.utils.memory;
using UnityEngine;

namespace pure.utils.mesh
{
    public static class QuadGenerator
    {
        /// <summary>
        /// Creates a fresh Mesh and fills it through the Mesh-taking overload; the caller owns the
        /// returned mesh.
        /// </summary>
        public static Mesh Generate(float width, float height, int segX, int segY, float uvBias)
        {
            var mesh = new Mesh();
            Generate(mesh, width, height, segX, segY, uvBias);
            return mesh;
        }

        /// <summary>
        /// position and uv are rectangles read as (minX, minY, maxX, maxY); vertices lie in the XY
        /// plane with z left at 0. Indices count from 0, so they match the appended vertices only
        /// when poses starts empty.
        /// </summary>
        public static void Generator(Vector4 position, Vector4 uv, List<Vector3> poses, List<Vector2> uvs,
            List<int> indics, Vector2Int seg,
            float uvbias)
        {
            // auv
            var auv = (uv.z - uv.x -uvbias*2 )/ seg.x;
            var buv = (uv.w - uv.y - uvbias*2) / seg.y;
            var ap = (position.z- position.x)/ seg.x;
            var bp = (position.w - position.y)/ seg.y;
            for (int row = 0; row <= seg.y; row++) {
                for (int col = 0; col <= seg.x; col++) 
                {
                    var _pos = new Vector3{
                        x = position.x + ap*col,
                        y = position.y + bp*row
                    };
                    var _uv = new Vector2{
                        x = uv.x + uvbias + auv * col,
                        y = uv.y + uvbias + buv * row
                    };
                    poses.Add(_pos);
                    uvs.Add(_uv);
                }
            }
            // The index list is padded with zeros first so the cell loop can write each triangle
            // by slot; a 2 by 3 grid needs 2*3*2*3 = 36 entries.
            var numTris = seg.x * seg.y * 2 * 3;
            for (int i = 0; i < numTris; i++) {
                indics.Add(0);
            }
            for (int row = 0; row < seg.y; row++) {
                for (int col = 0; col < seg.x; col++) {
                    // a and d are the lower corners of the cell and b and c the ones a row above.
                    // With seg.x 2, the cell at row 0, col 1 gives a=1, d=2, b=4, c=5, forming
                    // triangles (a,b,c) and (c,d,a).
                    int a = row * (seg.x + 1) + col;
                    int b = (row + 1) * (seg.x + 1) + col;
                    int c = b + 1;
                    int d = a + 1;
                    var index = (row * seg.x + col) * 2 * 3;
                    indics[index] = a;
                    indics[index + 1] = b;
                    indics[index + 2] = c;
                    indics[index + 3] = c;
                    indics[index + 4] = d;
                    indics[index + 5] = a;
                }
            }
        }
        /// <summary>
        /// The given mesh is reused: Clear drops its old data before new vertices, UV channel 0 and
        /// one triangle submesh are set. Normals, bounds and tangents are then recomputed, with
        /// tangents last because they are derived from normals and UVs. segX and segY must be
        /// positive, since the cell size and UV step divide by them.
        /// </summary>
        public static Mesh Generate(Mesh mesh, float width, float height, int segX, int segY, float uvBias)
        {
            using var rent1 = new RecycleListVO<Vector3>();
            using var rent2 = new RecycleListVO<Vector2>();
            var a = width / segX;
            var b = height / segY;
            var lV3 = rent1.list;
            var lV2 = rent2.list;
            
            var auv = (1f-uvBias*2) / segX;
            var buv = (1f-uvBias*2) / segY;
            for (int row = 0; row <= segY; row++) {
                for (int col = 0; col <= segX; col++) {
                    // The grid lies flat with y left at 0, spanning 0 to width along x and 0 to
                    // height along z.
                    var pos = new Vector3{
                        x = col * a,
                        z = row * b
                    };
                    var uv = new Vector2{
                        x = uvBias + auv * col,
                        y = uvBias + buv * row
                    };
                    lV3.Add(pos);
                    lV2.Add(uv);
                }
            }
            var indics = new int[segX * segY * 2 * 3];
            for (int row = 0; row < segY; row++) {
                for (int col = 0; col < segX; col++) {
                    int a1 = row * (segX + 1) + col;
                    int b1 = (row + 1) * (segX + 1) + col;
                    int c1 = b1 + 1;
                    int d = a1 + 1;
                    var index = (row * segX + col) * 2 * 3;
                    indics[index] = a1;
                    indics[index + 1] = b1;
                    indics[index + 2] = c1;
                    indics[index + 3] = c1;
                    indics[index + 4] = d;
                    indics[index + 5] = a1;
                }
            }
            mesh.Clear();
            mesh.SetVertices(lV3);
            mesh.SetUVs(0, lV2);
            mesh.SetIndices(indics, MeshTopology.Triangles, 0);
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            mesh.RecalculateTangents();
            return mesh;
        }
    }
}
