// Stand-in for the Unity engine: UIVertex and the UI vertex stream VertexHelper, which holds the vertices and indices
// the code adds, reads them back and fills a Mesh with them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector4 uv0;
        public Vector4 uv1;
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper : IDisposable
    {
        private readonly List<Vector3> m_Positions = new List<Vector3>();
        private readonly List<Color32> m_Colors = new List<Color32>();
        private readonly List<Vector4> m_Uv0S = new List<Vector4>(), m_Uv1S = new List<Vector4>();
        private readonly List<Vector3> m_Normals = new List<Vector3>();
        private readonly List<Vector4> m_Tangents = new List<Vector4>();
        private readonly List<int> m_Indices = new List<int>();

        private static readonly Vector4 s_DefaultTangent = new Vector4(1.0f, 0.0f, 0.0f, -1.0f);
        private static readonly Vector3 s_DefaultNormal = Vector3.back;

        public VertexHelper() { }
        // starts from the mesh's vertices, colors, first uv channel, normals and indices
        public VertexHelper(Mesh m)
        {
            m_Positions.AddRange(m.vertices);
            var colors = m.colors;
            foreach (var c in colors) m_Colors.Add(c);
            foreach (var uv in m.uv) m_Uv0S.Add(uv);
            m_Normals.AddRange(m.normals);
            m_Indices.AddRange(m.GetIndices(0));
            while (m_Colors.Count < m_Positions.Count) m_Colors.Add(new Color32(255, 255, 255, 255));
            while (m_Uv0S.Count < m_Positions.Count) m_Uv0S.Add(Vector4.zero);
            while (m_Normals.Count < m_Positions.Count) m_Normals.Add(s_DefaultNormal);
            // Every vertex gets uv1 of zero and the default tangent, whatever the mesh holds,
            // unlike Unity, which copies the mesh's second UV channel and its tangents.
            for (int i = 0; i < m_Positions.Count; i++) { m_Uv1S.Add(Vector4.zero); m_Tangents.Add(s_DefaultTangent); }
        }

        public int currentVertCount => m_Positions.Count;

        public void Clear()
        {
            m_Positions.Clear(); m_Colors.Clear(); m_Uv0S.Clear(); m_Uv1S.Clear();
            m_Normals.Clear(); m_Tangents.Clear(); m_Indices.Clear();
        }
        public void Dispose() { Clear(); }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex.position = m_Positions[i]; vertex.color = m_Colors[i];
            vertex.uv0 = m_Uv0S[i]; vertex.uv1 = m_Uv1S[i];
            vertex.normal = m_Normals[i]; vertex.tangent = m_Tangents[i];
        }
        public void SetUIVertex(UIVertex vertex, int i)
        {
            m_Positions[i] = vertex.position; m_Colors[i] = vertex.color;
            m_Uv0S[i] = vertex.uv0; m_Uv1S[i] = vertex.uv1;
            m_Normals[i] = vertex.normal; m_Tangents[i] = vertex.tangent;
        }

        public void FillMesh(Mesh mesh)
        {
            mesh.Clear();
            if (m_Positions.Count >= 65000) throw new ArgumentException("Mesh can not have more than 65000 vertices");
            mesh.SetVertices(m_Positions);
            mesh.SetColors(m_Colors);
            mesh.SetUVs(0, m_Uv0S);
            mesh.SetUVs(1, m_Uv1S);
            // Tangents are kept per vertex but never written to the mesh, unlike Unity's FillMesh,
            // which sets them along with the normals.
            mesh.normals = m_Normals.ToArray();
            mesh.SetTriangles(m_Indices, 0);
            mesh.RecalculateBounds();
        }

        public void AddVert(Vector3 position, Color32 color, Vector4 uv0, Vector4 uv1, Vector3 normal, Vector4 tangent)
        {
            m_Positions.Add(position); m_Colors.Add(color);
            m_Uv0S.Add(uv0); m_Uv1S.Add(uv1);
            m_Normals.Add(normal); m_Tangents.Add(tangent);
        }
        public void AddVert(Vector3 position, Color32 color, Vector4 uv0) { AddVert(position, color, uv0, Vector4.zero, s_DefaultNormal, s_DefaultTangent); }
        public void AddVert(UIVertex v) { AddVert(v.position, v.color, v.uv0, v.uv1, v.normal, v.tangent); }

        public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }

        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = currentVertCount;
            for (int i = 0; i < 4; i++) AddVert(verts[i]);
            AddTriangle(start, start + 1, start + 2);
            AddTriangle(start + 2, start + 3, start);
        }
        public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
        {
            if (verts != null) foreach (var v in verts) AddVert(v);
            if (indices != null) m_Indices.AddRange(indices);
        }
        // every three vertices make one triangle
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            if (verts == null) return;
            int start = currentVertCount;
            foreach (var v in verts) AddVert(v);
            for (int i = 0; i < verts.Count; i++) m_Indices.Add(start + i);
        }
        // one vertex per index, as triangles
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in m_Indices)
            {
                var v = new UIVertex();
                PopulateUIVertex(ref v, i);
                stream.Add(v);
            }
        }
    }
}
