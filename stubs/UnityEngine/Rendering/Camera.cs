// Stand-in for the Unity engine: the camera. Nothing is drawn; its projection and the point conversions between
// world, viewport and screen are the real maths from its transform and projection.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    [System.Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public class Camera : Behaviour
    {
        private Matrix4x4? m_Projection;
        private float? m_Aspect;
        private readonly List<(CameraEvent, CommandBuffer)> m_Buffers = new List<(CameraEvent, CommandBuffer)>();

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        /// <summary>
        /// No depth texture is ever generated in this stub, unlike Unity, which renders one for
        /// shaders to sample.
        /// </summary>
        public DepthTextureMode depthTextureMode { get; set; }
        public bool allowHDR { get; set; } = true;
        public bool allowMSAA { get; set; } = true;
        /// <summary>
        /// Nothing is rendered into this texture in the stub; it only sets the size pixelRect is
        /// measured against, whereas Unity renders the camera into it.
        /// </summary>
        public RenderTexture targetTexture { get; set; }
        public Shader replacementShader { get; private set; }
        // the normalized viewport rect
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        // the camera tagged MainCamera that is enabled in an active object
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        // only set while the engine renders a camera; the stand-in renders nothing
        public static Camera current => null;

        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
                var r = rect;
                return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
            }
            set
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
                rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
            }
        }
        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;
        public float aspect
        {
            get { if (m_Aspect.HasValue) return m_Aspect.Value; var r = pixelRect; return r.height > 0 ? r.width / r.height : 1f; }
            set => m_Aspect = value;
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (m_Projection.HasValue) return m_Projection.Value;
                if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
                float h = orthographicSize, w = h * aspect;
                return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
            }
            set => m_Projection = value;
        }
        // camera space looks down -z
        public Matrix4x4 worldToCameraMatrix => Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix;
        public Matrix4x4 cameraToWorldMatrix => worldToCameraMatrix.inverse;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var view = worldToCameraMatrix.MultiplyPoint3x4(position);
            var ndc = projectionMatrix.MultiplyPoint(view);
            return new Vector3(ndc.x * 0.5f + 0.5f, ndc.y * 0.5f + 0.5f, -view.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position); var r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }
        // z of the viewport point is the distance in front of the camera
        public Vector3 ViewportToWorldPoint(Vector3 position) => cameraToWorldMatrix.MultiplyPoint3x4(ViewportToCamera(position.x, position.y, position.z));
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            var r = pixelRect;
            return new Vector3(r.width != 0 ? (position.x - r.x) / r.width : 0, r.height != 0 ? (position.y - r.y) / r.height : 0, position.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
        public Ray ViewportPointToRay(Vector3 position)
        {
            var c2w = cameraToWorldMatrix;
            var near = c2w.MultiplyPoint3x4(ViewportToCamera(position.x, position.y, nearClipPlane));
            var far = c2w.MultiplyPoint3x4(ViewportToCamera(position.x, position.y, farClipPlane));
            return new Ray(near, (far - near).normalized);
        }
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));

        // the camera-space point on the line through the viewport point at that distance in front of the camera
        private Vector3 ViewportToCamera(float vx, float vy, float distance)
        {
            var inv = projectionMatrix.inverse;
            float nx = vx * 2f - 1f, ny = vy * 2f - 1f;
            var n = inv.MultiplyPoint(new Vector3(nx, ny, -1f));
            var f = inv.MultiplyPoint(new Vector3(nx, ny, 1f));
            float dn = -n.z, df = -f.z;
            float t = df != dn ? (distance - dn) / (df - dn) : 0f;
            return n + (f - n) * t;
        }

        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane;
            orthographic = other.orthographic; orthographicSize = other.orthographicSize; depth = other.depth;
            cullingMask = other.cullingMask; backgroundColor = other.backgroundColor; clearFlags = other.clearFlags;
            depthTextureMode = other.depthTextureMode; allowHDR = other.allowHDR; allowMSAA = other.allowMSAA;
            targetTexture = other.targetTexture; rect = other.rect; m_Aspect = other.m_Aspect; m_Projection = other.m_Projection;
            transform.position = other.transform.position; transform.rotation = other.transform.rotation;
        }
        /// <summary>
        /// This stub only stores the shader and drops the tag. In Unity the camera then renders
        /// each object with the subshader whose tag matches.
        /// </summary>
        public void SetReplacementShader(Shader shader, string replacementTag) { replacementShader = shader; }
        // no GPU: rendering draws nothing
        public void Render() { }
        /// <summary>
        /// Empty in this stub; Unity renders the camera once with the given shader.
        /// </summary>
        public void RenderWithShader(Shader shader, string replacementTag) { }
        /// <summary>
        /// The buffer is only listed and never executed here, whereas Unity runs it at that camera
        /// event on each render.
        /// </summary>
        public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer) { m_Buffers.Add((evt, buffer)); }
        public void RemoveCommandBuffer(CameraEvent evt, CommandBuffer buffer) { m_Buffers.Remove((evt, buffer)); }
    }
}
