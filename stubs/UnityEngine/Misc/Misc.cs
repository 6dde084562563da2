// Stand-in for the Unity engine: TextAsset, the immediate-mode GUI (nothing is drawn, no button is ever clicked), GUIUtility's clipboard and
// GeometryUtility's frustum tests (real maths).
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        public string text => Encoding.UTF8.GetString(m_Bytes);
        public byte[] bytes => (byte[])m_Bytes.Clone();
    }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public class GUIContent
    {
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public string text { get; set; }
    }

    public static class GUI
    {
        public static bool Button(Rect position, string text) => false;
        public static void Box(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
    }

    // the system clipboard: a text kept by the process
    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }

    public static class GeometryUtility
    {
        // left, right, bottom, top, near, far; normals point inwards
        public static void CalculateFrustumPlanes(Camera camera, Plane[] planes) { CalculateFrustumPlanes(camera.projectionMatrix * camera.worldToCameraMatrix, planes); }
        public static Plane[] CalculateFrustumPlanes(Camera camera) { var p = new Plane[6]; CalculateFrustumPlanes(camera, p); return p; }
        public static void CalculateFrustumPlanes(Matrix4x4 m, Plane[] planes)
        {
            var r3 = m.GetRow(3);
            for (int i = 0; i < 6; i++)
            {
                var r = m.GetRow(i / 2);
                var v = i % 2 == 0 ? r3 + r : r3 - r;
                var n = new Vector3(v.x, v.y, v.z);
                float len = n.magnitude;
                planes[i] = new Plane(n / len, v.w / len);
            }
        }
        // false only when the box lies wholly outside one plane
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (var p in planes)
            {
                var n = p.normal; var c = bounds.center; var e = bounds.extents;
                float r = e.x * Mathf.Abs(n.x) + e.y * Mathf.Abs(n.y) + e.z * Mathf.Abs(n.z);
                if (p.GetDistanceToPoint(c) + r < 0) return false;
            }
            return true;
        }
    }
}
