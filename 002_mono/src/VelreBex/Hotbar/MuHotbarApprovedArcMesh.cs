/*
 * Replaces an Image's quad with a thin ring. The first four vertices the Image emitted are read as
 * corners in the order bottom-left, top-left, top-right, bottom-right, and then the mesh is
 * cleared. 65 outer/inner vertex pairs are placed around a circle by bilinear interpolation of the
 * corners' positions and UVs. Triangles then join each pair to the next to form a closed strip.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VelreBex.Hotbar
{
    [DisallowMultipleComponent]
    [AddComponentMenu("")]
    [RequireComponent(typeof(Image))]
    public sealed class MuHotbarApprovedArcMesh : BaseMeshEffect
    {
        /// <summary>
        /// The vertex loop runs SegmentCount + 1 times because the last pair repeats angle 0 at 2π,
        /// so the final segment can reach start + 2 and start + 3 without wrapping its indices.
        /// </summary>
        const int SegmentCount = 64;
        /// <summary>
        /// The inner edge sits at this fraction of the outer radius, so the ring is a tenth of the
        /// half-extent wide.
        /// </summary>
        const float InnerRadius = 0.9f;

        public override void ModifyMesh(VertexHelper vertexHelper)
        {
            // With fewer than four vertices there is no quad to read corners from, so the mesh is
            // left as it is.
            if (!IsActive() || vertexHelper == null || vertexHelper.currentVertCount < 4) return;
            UIVertex bottomLeft = default;
            UIVertex topLeft = default;
            UIVertex topRight = default;
            UIVertex bottomRight = default;
            vertexHelper.PopulateUIVertex(ref bottomLeft, 0);
            vertexHelper.PopulateUIVertex(ref topLeft, 1);
            vertexHelper.PopulateUIVertex(ref topRight, 2);
            vertexHelper.PopulateUIVertex(ref bottomRight, 3);
            // The corners were copied into locals, so clearing here loses nothing that the
            // interpolation still needs.
            vertexHelper.Clear();

            for (int index = 0; index <= SegmentCount; index++)
            {
                // Example: index 16 gives angle π/2, so x = 0 and y = 1, and the outer point is
                // (0.5, 1.0) at top-centre while the inner one is (0.5, 0.95).
                float angle = index * Mathf.PI * 2f / SegmentCount;
                float x = Mathf.Cos(angle);
                float y = Mathf.Sin(angle);
                AddVertex(vertexHelper, bottomLeft, topLeft, topRight, bottomRight, 0.5f + x * 0.5f, 0.5f + y * 0.5f);
                AddVertex(vertexHelper, bottomLeft, topLeft, topRight, bottomRight, 0.5f + x * 0.5f * InnerRadius, 0.5f + y * 0.5f * InnerRadius);
            }

            for (int index = 0; index < SegmentCount; index++)
            {
                // Vertices interleave, with outer ones at even indices and inner ones at odd
                // indices, so pair i starts at 2i.
                int start = index * 2;
                int outerA = start;
                int innerA = start + 1;
                int outerB = start + 2;
                int innerB = start + 3;
                vertexHelper.AddTriangle(outerA, outerB, innerA);
                vertexHelper.AddTriangle(outerB, innerB, innerA);
            }
        }

        /// <summary>
        /// Copying bottomLeft carries its colour and other channels into every vertex; only
        /// position and uv0 are replaced.
        /// </summary>
        static void AddVertex(VertexHelper vertexHelper, UIVertex bottomLeft, UIVertex topLeft, UIVertex topRight, UIVertex bottomRight, float x, float y)
        {
            UIVertex vertex = bottomLeft;
            // x blends along the bottom and top edges, and y then blends between those two
            // results.
            vertex.position = Vector3.Lerp(
                Vector3.Lerp(bottomLeft.position, bottomRight.position, x),
                Vector3.Lerp(topLeft.position, topRight.position, x),
                y);
            vertex.uv0 = Vector4.Lerp(
                Vector4.Lerp(bottomLeft.uv0, bottomRight.uv0, x),
                Vector4.Lerp(topLeft.uv0, topRight.uv0, x),
                y);
            vertexHelper.AddVert(vertex);
        }
    }
}
