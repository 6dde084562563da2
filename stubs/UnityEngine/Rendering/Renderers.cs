// Stand-in for the Unity engine: renderers, mesh filter, light and projector (plain holders of their values).
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] m_Shared = new Material[0];
        private bool m_Instanced;
        private MaterialPropertyBlock m_Block;

        public bool enabled { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public LightProbeUsage lightProbeUsage { get; set; } = LightProbeUsage.BlendProbes;
        public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;
        public int lightmapIndex { get; set; } = -1;

        public virtual Bounds bounds
        {
            get
            {
                var mf = GetComponent<MeshFilter>();
                var mesh = mf != null ? mf.sharedMesh : null;
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                var lb = mesh.bounds; var m = transform.localToWorldMatrix;
                var b = new Bounds(m.MultiplyPoint3x4(lb.min), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) == 0 ? lb.min.x : lb.max.x, (i & 2) == 0 ? lb.min.y : lb.max.y, (i & 4) == 0 ? lb.min.z : lb.max.z)));
                return b;
            }
        }

        public Material sharedMaterial { get => m_Shared.Length > 0 ? m_Shared[0] : null; set => m_Shared = new[] { value }; }
        public Material[] sharedMaterials { get => (Material[])m_Shared.Clone(); set => m_Shared = value == null ? new Material[0] : (Material[])value.Clone(); }
        // reading the instanced materials copies the shared ones once, as the engine does
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { sharedMaterial = value; m_Instanced = true; }
        }
        public Material[] materials
        {
            get { Instance(); return sharedMaterials; }
            set { sharedMaterials = value; m_Instanced = true; }
        }
        private void Instance()
        {
            if (m_Instanced) return;
            m_Instanced = true;
            for (int i = 0; i < m_Shared.Length; i++)
                if (m_Shared[i] != null) m_Shared[i] = new Material(m_Shared[i]) { name = m_Shared[i].name + " (Instance)" };
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties) { if (m_Block != null) m_Block.CopyTo(properties); else properties.Clear(); }
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) { m_Block = null; return; }
            m_Block ??= new MaterialPropertyBlock();
            properties.CopyTo(m_Block);
        }
    }

    public class MeshRenderer : Renderer { }

    /// <summary>
    /// bounds still comes from the inherited MeshFilter lookup and not from sharedMesh, so a
    /// skinned renderer with no MeshFilter reports a zero-size box at its position; Unity takes it
    /// from the skinned mesh.
    /// </summary>
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        private Mesh m_Mesh;
        private bool m_Instanced;
        public Mesh sharedMesh { get => m_Mesh; set { m_Mesh = value; m_Instanced = false; } }
        // reading mesh copies the shared mesh once, as the engine does
        public Mesh mesh
        {
            get
            {
                if (!m_Instanced)
                {
                    m_Instanced = true;
                    var copy = new Mesh { name = m_Mesh != null ? m_Mesh.name + " Instance" : "" };
                    // Copying through CombineMeshes keeps only submesh 0 and UV channel 0, so a
                    // shared mesh with several submeshes loses the others; Unity's instance copies
                    // all of the mesh data.
                    if (m_Mesh != null) copy.CombineMeshes(new[] { new CombineInstance { mesh = m_Mesh, transform = Matrix4x4.identity } }, false, false);
                    m_Mesh = copy;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Instanced = true; }
        }
    }

    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float range { get; set; } = 10f;
        public int cullingMask { get; set; } = -1;
    }

    public sealed class Projector : Behaviour
    {
        public Material material { get; set; }
        public float nearClipPlane { get; set; } = 0.1f;
        public float farClipPlane { get; set; } = 100f;
        public float fieldOfView { get; set; } = 60f;
        public float aspectRatio { get; set; } = 1f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 10f;
        public int ignoreLayers { get; set; }
    }
}
