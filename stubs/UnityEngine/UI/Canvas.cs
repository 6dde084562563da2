// Stand-in for the Unity engine: canvas, canvas group, canvas renderer and RectTransformUtility (real conversions
// between screen points and rect transforms through the camera).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    [Flags] public enum AdditionalCanvasShaderChannels { None = 0, TexCoord1 = 1, TexCoord2 = 2, TexCoord3 = 4, Normal = 8, Tangent = 16 }

    public sealed class Canvas : Behaviour
    {
        public delegate void WillRenderCanvases();
        public static event WillRenderCanvases preWillRenderCanvases;
        public static event WillRenderCanvases willRenderCanvases;

        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        /// <summary>
        /// Only stored here; Unity also scales a screen-space root canvas's transform by this
        /// factor and sizes its rect to the screen, which this stub never does.
        /// </summary>
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public AdditionalCanvasShaderChannels additionalShaderChannels { get; set; }

        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
        public Canvas rootCanvas
        {
            get
            {
                var root = this;
                for (var t = transform.parent; t != null; t = t.parent) { var c = t.GetComponent<Canvas>(); if (c != null) root = c; }
                return root;
            }
        }
        public Rect pixelRect
        {
            get
            {
                var root = rootCanvas;
                if (root.renderMode != RenderMode.ScreenSpaceOverlay && root.worldCamera != null) return root.worldCamera.pixelRect;
                return new Rect(0, 0, Screen.width, Screen.height);
            }
        }

        // what the engine does before it renders: the layout and graphic rebuilds of CanvasUpdateRegistry
        public static void ForceUpdateCanvases()
        {
            preWillRenderCanvases?.Invoke();
            willRenderCanvases?.Invoke();
        }
    }

    public sealed class CanvasGroup : Behaviour, ICanvasRaycastFilter
    {
        /// <summary>
        /// Only stored here; Unity's CanvasGroup multiplies this alpha into the rendering of every
        /// graphic below it.
        /// </summary>
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        /// <summary>
        /// As in Unity, the filter passes or refuses on blocksRaycasts alone, but this stub has no
        /// ignoreParentGroups to stop the parent walk in Graphic.Raycast.
        /// </summary>
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) => blocksRaycasts;
    }

    public sealed class CanvasRenderer : Component
    {
        private Color m_Color = Color.white;
        private readonly List<Material> m_Materials = new List<Material>();
        public Mesh mesh { get; private set; }
        public bool cull { get; set; }
        public int materialCount { get => m_Materials.Count; set { while (m_Materials.Count < value) m_Materials.Add(null); if (m_Materials.Count > value) m_Materials.RemoveRange(value, m_Materials.Count - value); } }
        public Texture texture { get; private set; }

        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() => m_Color;
        public void SetAlpha(float alpha) { m_Color.a = alpha; }
        public float GetAlpha() => m_Color.a;
        public void SetMesh(Mesh mesh) { this.mesh = mesh; }
        public void SetMaterial(Material material, int index) { if (materialCount <= index) materialCount = index + 1; m_Materials[index] = material; }
        public Material GetMaterial(int index) => index < m_Materials.Count ? m_Materials[index] : null;
        public void SetTexture(Texture texture) { this.texture = texture; }
        public Texture alphaTexture { get; private set; }
        public void SetAlphaTexture(Texture texture) { alphaTexture = texture; }
        public void Clear() { mesh = null; m_Materials.Clear(); texture = null; alphaTexture = null; }
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public static class RectTransformUtility
    {
        // a screen-space overlay (no camera) puts screen points straight into world space
        public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            if (cam != null) return cam.ScreenPointToRay(screenPos);
            return new Ray(new Vector3(screenPos.x, screenPos.y, -100f), Vector3.forward);
        }
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            return cam.WorldToScreenPoint(worldPoint);
        }
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            var ray = ScreenPointToRay(cam, screenPoint);
            var plane = new Plane(rect.rotation * Vector3.back, rect.position);
            if (!plane.Raycast(ray, out float dist)) return false;
            worldPoint = ray.GetPoint(dist);
            return true;
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var local) && rect.rect.Contains(local);
        }
    }

    [Flags]
    public enum DrivenTransformProperties
    {
        None = 0, AnchoredPositionX = 2, AnchoredPositionY = 4, AnchoredPosition = 6, Rotation = 56, ScaleX = 64, ScaleY = 128, Scale = 448,
        AnchorMinX = 512, AnchorMinY = 1024, AnchorMaxX = 2048, AnchorMaxY = 4096, SizeDeltaX = 8192, SizeDeltaY = 16384, SizeDelta = 24576,
        PivotX = 32768, PivotY = 65536, Pivot = 98304
    }

    // records which rect transforms a component drives (only the editor reads it)
    public struct DrivenRectTransformTracker
    {
        private List<RectTransform> m_Tracked;
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties) { (m_Tracked ??= new List<RectTransform>()).Add(rectTransform); }
        public void Clear() { m_Tracked?.Clear(); }
    }
}
