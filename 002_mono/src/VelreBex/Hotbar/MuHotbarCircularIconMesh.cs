/*
 * Turns an Image's quad into a filled disc drawn as a triangle fan. The first four vertices are
 * read as corners, the mesh is cleared, and a centre vertex plus 49 rim vertices are interpolated
 * bilinearly from the corners' positions and UVs. The disc keeps the texture mapping of the quad
 * it replaces, so it shows the round middle of the same image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VelreBex.Hotbar
{
    [DisallowMultipleComponent]
    [AddComponentMenu("")]
    [RequireComponent(typeof(Image))]
    public sealed class MuHotbarCircularIconMesh : BaseMeshEffect
    {
        /// <summary>
        /// The rim gets SegmentCount + 1 vertices, with the last one repeating angle 0 so that the
        /// final triangle closes the fan.
        /// </summary>
        const int SegmentCount = 48;

        public override void ModifyMesh(VertexHelper vertexHelper)
        {
            // With fewer than four vertices there are no corners to read, so the mesh is left
            // unchanged.
            if (!IsActive() || vertexHelper == null || vertexHelper.currentVertCount < 4) return;
            UIVertex bottomLeft = default;
            UIVertex topLeft = default;
            UIVertex topRight = default;
            UIVertex bottomRight = default;
            vertexHelper.PopulateUIVertex(ref bottomLeft, 0);
            vertexHelper.PopulateUIVertex(ref topLeft, 1);
            vertexHelper.PopulateUIVertex(ref topRight, 2);
            vertexHelper.PopulateUIVertex(ref bottomRight, 3);

            // The centre is the quad's midpoint (0.5, 0.5). It must be added first because every
            // triangle below uses index 0 as its apex.
            UIVertex center = bottomLeft;
            center.position = Bilinear(bottomLeft.position, topLeft.position, topRight.position, bottomRight.position, 0.5f, 0.5f);
            center.uv0 = Bilinear(bottomLeft.uv0, topLeft.uv0, topRight.uv0, bottomRight.uv0, 0.5f, 0.5f);
            vertexHelper.Clear();
            vertexHelper.AddVert(center);
            for (int index = 0; index <= SegmentCount; index++)
            {
                float angle = index * Mathf.PI * 2f / SegmentCount;
                // Example: index 0 gives angle 0, so the point is (1, 0.5) at right-middle; index
                // 12 gives π/2, so the point is (0.5, 1) at top-middle.
                float x = 0.5f + Mathf.Cos(angle) * 0.5f;
                float y = 0.5f + Mathf.Sin(angle) * 0.5f;
                UIVertex vertex = bottomLeft;
                vertex.position = Bilinear(bottomLeft.position, topLeft.position, topRight.position, bottomRight.position, x, y);
                vertex.uv0 = Bilinear(bottomLeft.uv0, topLeft.uv0, topRight.uv0, bottomRight.uv0, x, y);
                vertexHelper.AddVert(vertex);
            }
            // Rim vertex k has index k + 1, so triangle k spans the centre and two neighbouring
            // rim points.
            for (int index = 0; index < SegmentCount; index++)
                vertexHelper.AddTriangle(0, index + 1, index + 2);
        }

        /// <summary>
        /// x moves left to right along the bottom and top edges, then y blends from bottom to top.
        /// Example: (0.5, 0.5) returns the average of all four corners.
        /// </summary>
        static Vector3 Bilinear(
            Vector3 bottomLeft,
            Vector3 topLeft,
            Vector3 topRight,
            Vector3 bottomRight,
            float x,
            float y)
        {
            return Vector3.Lerp(
                Vector3.Lerp(bottomLeft, bottomRight, x),
                Vector3.Lerp(topLeft, topRight, x),
                y);
        }

        /// <summary>
        /// This is the same bilinear blend as the overload above, applied to four-component UVs.
        /// </summary>
        static Vector4 Bilinear(
            Vector4 bottomLeft,
            Vector4 topLeft,
            Vector4 topRight,
            Vector4 bottomRight,
            float x,
            float y)
        {
            return Vector4.Lerp(
                Vector4.Lerp(bottomLeft, bottomRight, x),
                Vector4.Lerp(topLeft, topRight, x),
                y);
        }
    }
}
