// Stand-in for the Unity engine: mesh, material, shader, texture, sprite and font assets (plain holders of their values).
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, RHalf = 15, R8 = 16 }
    public enum RenderTextureReadWrite { Default, Linear, sRGB }
    [System.Flags] public enum RenderTextureMemoryless { None = 0, Color = 1, Depth = 2, MSAA = 4 }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector4[][] m_UV = { new Vector4[0], new Vector4[0], new Vector4[0], new Vector4[0] };
        private Color[] m_Colors = new Color[0];
        private readonly List<int[]> m_Indices = new List<int[]> { new int[0] };

        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set => m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        public Vector3[] normals { get => (Vector3[])m_Normals.Clone(); set => m_Normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        public Vector2[] uv { get => Array.ConvertAll(m_UV[0], v => (Vector2)v); set => m_UV[0] = value == null ? new Vector4[0] : Array.ConvertAll(value, v => (Vector4)v); }
        public Color[] colors { get => (Color[])m_Colors.Clone(); set => m_Colors = value == null ? new Color[0] : (Color[])value.Clone(); }
        public int[] triangles
        {
            get { var all = new List<int>(); foreach (var s in m_Indices) all.AddRange(s); return all.ToArray(); }
            set { m_Indices.Clear(); m_Indices.Add(value == null ? new int[0] : (int[])value.Clone()); }
        }
        public int vertexCount => m_Vertices.Length;
        public int subMeshCount => m_Indices.Count;
        public Bounds bounds { get; set; }
        public Rendering.IndexFormat indexFormat { get; set; }

        public void Clear() { Clear(true); }
        public void Clear(bool keepVertexLayout)
        {
            m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Colors = new Color[0];
            for (int i = 0; i < m_UV.Length; i++) m_UV[i] = new Vector4[0];
            m_Indices.Clear(); m_Indices.Add(new int[0]);
            bounds = default;
        }
        public void SetVertices(List<Vector3> inVertices) { m_Vertices = inVertices.ToArray(); }
        public void SetColors(List<Color> inColors) { m_Colors = inColors.ToArray(); }
        public void SetColors(List<Color32> inColors) { m_Colors = inColors.ConvertAll(c => (Color)c).ToArray(); }
        public void SetColors(Color[] inColors) { colors = inColors; }
        /// <summary>
        /// Only channels 0 to 3 exist here, so channels 4 to 7 throw, while Unity accepts eight UV
        /// channels.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> uvs) { m_UV[channel] = uvs.ConvertAll(v => (Vector4)v).ToArray(); }
        public void SetUVs(int channel, List<Vector3> uvs) { m_UV[channel] = uvs.ConvertAll(v => (Vector4)v).ToArray(); }
        public void SetUVs(int channel, List<Vector4> uvs) { m_UV[channel] = uvs.ToArray(); }
        public void GetUVs(int channel, List<Vector4> uvs) { uvs.Clear(); uvs.AddRange(m_UV[channel]); }
        public void SetTriangles(int[] triangles, int submesh) { SetIndices(triangles, MeshTopology.Triangles, submesh); }
        public void SetTriangles(List<int> triangles, int submesh) { SetIndices(triangles.ToArray(), MeshTopology.Triangles, submesh); }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) { SetIndices(indices, topology, submesh, true); }
        /// <summary>
        /// topology is not stored, so later reads treat every submesh as triangles, and indices
        /// beyond the vertex count are accepted; Unity keeps each submesh's topology and rejects
        /// such indices.
        /// </summary>
        public void SetIndices(int[] indices, MeshTopology topology, int submesh, bool calculateBounds)
        {
            while (m_Indices.Count <= submesh) m_Indices.Add(new int[0]);
            m_Indices[submesh] = (int[])indices.Clone();
            if (calculateBounds) RecalculateBounds();
        }
        public void SetIndices(List<int> indices, MeshTopology topology, int submesh) { SetIndices(indices.ToArray(), topology, submesh); }
        public int[] GetIndices(int submesh) => (int[])m_Indices[submesh].Clone();

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = default; return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (var v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            foreach (var s in m_Indices)
                for (int i = 0; i + 2 < s.Length; i += 3)
                {
                    var f = Vector3.Cross(m_Vertices[s[i + 1]] - m_Vertices[s[i]], m_Vertices[s[i + 2]] - m_Vertices[s[i]]);
                    n[s[i]] += f; n[s[i + 1]] += f; n[s[i + 2]] += f;
                }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }
        /// <summary>
        /// Does nothing and no tangents are held at all; Unity computes them from normals and UV
        /// channel 0.
        /// </summary>
        public void RecalculateTangents() { }

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var verts = new List<Vector3>(); var norms = new List<Vector3>(); var uvs = new List<Vector4>(); var cols = new List<Color>();
            var subs = new List<List<int>>();
            foreach (var ci in combine)
            {
                if (ci.mesh == null) continue;
                int start = verts.Count;
                foreach (var v in ci.mesh.m_Vertices) verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
                foreach (var v in ci.mesh.m_Normals) norms.Add(useMatrices ? ci.transform.MultiplyVector(v).normalized : v);
                // Only UV channel 0 is carried over and channels 1 to 3 end up empty; Unity
                // combines every UV channel.
                uvs.AddRange(ci.mesh.m_UV[0]);
                cols.AddRange(ci.mesh.m_Colors);
                var src = ci.mesh.m_Indices[Math.Min(ci.subMeshIndex, ci.mesh.m_Indices.Count - 1)];
                if (!mergeSubMeshes || subs.Count == 0) subs.Add(new List<int>());
                foreach (int i in src) subs[subs.Count - 1].Add(i + start);
            }
            Clear();
            m_Vertices = verts.ToArray();
            m_Normals = norms.Count == verts.Count ? norms.ToArray() : new Vector3[0];
            m_UV[0] = uvs.Count == verts.Count ? uvs.ToArray() : new Vector4[0];
            m_Colors = cols.Count == verts.Count ? cols.ToArray() : new Color[0];
            m_Indices.Clear();
            foreach (var s in subs) m_Indices.Add(s.ToArray());
            if (m_Indices.Count == 0) m_Indices.Add(new int[0]);
            RecalculateBounds();
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        internal static readonly Dictionary<int, object> s_Globals = new Dictionary<int, object>();

        /// <summary>
        /// Always true, where Unity reports false for a shader the platform cannot run.
        /// </summary>
        public bool isSupported => true;

        public static int PropertyToID(string name)
        {
            lock (s_Ids)
            {
                // IDs count up from 1 in first-use order, so the first name asked for gets 1;
                // Unity's IDs follow no such order.
                if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1;
                return id;
            }
        }
        // the engine finds any shader that the build includes; the stand-in makes one per name
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (s_Shaders)
            {
                if (!s_Shaders.TryGetValue(name, out var s)) s_Shaders[name] = s = new Shader { name = name };
                return s;
            }
        }
        public static void SetGlobalFloat(string name, float value) { s_Globals[PropertyToID(name)] = value; }
        public static void SetGlobalFloat(int nameID, float value) { s_Globals[nameID] = value; }
        public static void SetGlobalColor(string name, Color value) { s_Globals[PropertyToID(name)] = value; }
        public static void SetGlobalColor(int nameID, Color value) { s_Globals[nameID] = value; }
        public static void SetGlobalTexture(string name, Texture value) { s_Globals[PropertyToID(name)] = value; }
        public static void SetGlobalTexture(int nameID, Texture value) { s_Globals[nameID] = value; }
        public static void SetGlobalMatrix(string name, Matrix4x4 value) { s_Globals[PropertyToID(name)] = value; }
        public static void SetGlobalMatrix(int nameID, Matrix4x4 value) { s_Globals[nameID] = value; }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();
        private readonly HashSet<string> m_Keywords = new HashSet<string>();

        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; renderQueue = source.renderQueue; enableInstancing = source.enableInstancing;
            foreach (var kv in source.m_Values) m_Values[kv.Key] = kv.Value;
            m_Keywords.UnionWith(source.m_Keywords);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public bool enableInstancing { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        /// <summary>
        /// Reports only values set on this material, so a new material has none; Unity answers from
        /// the properties the shader declares.
        /// </summary>
        public bool HasProperty(string name) => m_Values.ContainsKey(Shader.PropertyToID(name));
        public bool HasProperty(int nameID) => m_Values.ContainsKey(nameID);
        public void SetFloat(string name, float value) { m_Values[Shader.PropertyToID(name)] = value; }
        public void SetFloat(int nameID, float value) { m_Values[nameID] = value; }
        public void SetInt(string name, int value) { m_Values[Shader.PropertyToID(name)] = (float)value; }
        public void SetInt(int nameID, int value) { m_Values[nameID] = (float)value; }
        public void SetColor(string name, Color value) { m_Values[Shader.PropertyToID(name)] = value; }
        public void SetColor(int nameID, Color value) { m_Values[nameID] = value; }
        public Color GetColor(string name) => Get<Color>(Shader.PropertyToID(name));
        public Color GetColor(int nameID) => Get<Color>(nameID);
        public void SetVector(string name, Vector4 value) { m_Values[Shader.PropertyToID(name)] = value; }
        public void SetVector(int nameID, Vector4 value) { m_Values[nameID] = value; }
        public void SetMatrix(string name, Matrix4x4 value) { m_Values[Shader.PropertyToID(name)] = value; }
        public void SetMatrix(int nameID, Matrix4x4 value) { m_Values[nameID] = value; }
        public void SetTexture(string name, Texture value) { m_Values[Shader.PropertyToID(name)] = value; }
        public void SetTexture(int nameID, Texture value) { m_Values[nameID] = value; }
        public Texture GetTexture(string name) => Get<Texture>(Shader.PropertyToID(name));
        public Texture GetTexture(int nameID) => Get<Texture>(nameID);
        private T Get<T>(int id) => m_Values.TryGetValue(id, out var v) && v is T t ? t : default;

        public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) => m_Keywords.Contains(keyword);
        // no GPU: passes are not run
        public void SetShaderPassEnabled(string passName, bool enabled) { }
        // no GPU: nothing is drawn
        public bool SetPass(int pass) => true;
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();
        public bool isEmpty => m_Values.Count == 0;
        public void Clear() { m_Values.Clear(); }
        public void SetFloat(string name, float value) { m_Values[Shader.PropertyToID(name)] = value; }
        public void SetFloat(int nameID, float value) { m_Values[nameID] = value; }
        public void SetColor(string name, Color value) { m_Values[Shader.PropertyToID(name)] = value; }
        public void SetColor(int nameID, Color value) { m_Values[nameID] = value; }
        public void SetVector(int nameID, Vector4 value) { m_Values[nameID] = value; }
        public void SetTexture(int nameID, Texture value) { m_Values[nameID] = value; }
        public void SetVectorArray(string name, Vector4[] values) { m_Values[Shader.PropertyToID(name)] = values.Clone(); }
        public void SetVectorArray(int nameID, Vector4[] values) { m_Values[nameID] = values.Clone(); }
        public void SetVectorArray(int nameID, List<Vector4> values) { m_Values[nameID] = values.ToArray(); }
        internal void CopyTo(MaterialPropertyBlock other) { other.m_Values.Clear(); foreach (var kv in m_Values) other.m_Values[kv.Key] = kv.Value; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    public sealed class Texture2D : Texture
    {
        private Color[] m_Pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// mipChain is ignored and a single level of pixels is kept, where Unity allocates the mip
        /// levels.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            base.width = width; base.height = height; format = textureFormat;
            m_Pixels = new Color[width * height];
        }
        public TextureFormat format { get; }
        public static Texture2D whiteTexture { get; } = MakeWhite();
        private static Texture2D MakeWhite() { var t = new Texture2D(4, 4) { name = "white" }; Array.Fill(t.m_Pixels, Color.white); return t; }

        /// <summary>
        /// Coordinates are always clamped, so x = -1 reads column 0 even in Repeat wrap mode, where
        /// Unity would wrap to the last column.
        /// </summary>
        public Color GetPixel(int x, int y) => m_Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public Color[] GetPixels() => (Color[])m_Pixels.Clone();
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = m_Pixels[(y + j) * width + x + i];
            return r;
        }
        /// <summary>
        /// An array of the wrong length copies the shorter count and leaves the remaining pixels as
        /// they were; Unity refuses an array whose length is not width times height.
        /// </summary>
        public void SetPixels(Color[] colors) { Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length)); }
        /// <summary>
        /// Same unchecked indexing as the block read, so a block past the right edge writes into
        /// the next row and one past the end throws.
        /// </summary>
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) m_Pixels[(y + j) * width + x + i] = colors[j * blockWidth + i];
        }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
    }

    public sealed class Cubemap : Texture { }

    public class RenderTexture : Texture
    {
        private static readonly List<RenderTexture> s_Pool = new List<RenderTexture>();
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width; this.height = height; this.depth = depth; this.format = format;
        }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth, format) { }

        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; } = true;
        public bool Create() => true;
        public void Release() { }
        public void DiscardContents() { }

        public static RenderTexture GetTemporary(int width, int height) => GetTemporary(width, height, 0, RenderTextureFormat.Default);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            lock (s_Pool)
            {
                // Matching looks only at size, depth and format, and readWrite is ignored; pooled
                // textures are never freed, while Unity also matches antialiasing and drops
                // temporaries left unused for a few frames.
                int i = s_Pool.FindIndex(t => t.width == width && t.height == height && t.depth == depthBuffer && t.format == format);
                if (i < 0) return new RenderTexture(width, height, depthBuffer, format);
                var rt = s_Pool[i]; s_Pool.RemoveAt(i); return rt;
            }
        }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing, RenderTextureMemoryless memorylessMode)
        {
            var rt = GetTemporary(width, height, depthBuffer, format);
            rt.antiAliasing = antiAliasing;
            rt.memorylessMode = memorylessMode;
            return rt;
        }
        public RenderTextureMemoryless memorylessMode { get; set; }
        public static void ReleaseTemporary(RenderTexture temp) { if (temp != null) lock (s_Pool) if (!s_Pool.Contains(temp)) s_Pool.Add(temp); }
    }

    public enum SpriteMeshType { FullRect, Tight }
    public enum SpritePackingRotation { None = 0, FlipHorizontal = 1, FlipVertical = 2, Rotate180 = 3, Any = 15 }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Texture2D associatedAlphaSplitTexture { get; internal set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Vector4 border { get; private set; }
        public bool packed { get; internal set; }
        public SpritePackingRotation packingRotation { get; internal set; }
        public Bounds bounds => new Bounds((rect.size * 0.5f - pivot) / pixelsPerUnit, rect.size / pixelsPerUnit);
        public Vector2[] uv
        {
            get
            {
                float w = texture != null && texture.width > 0 ? texture.width : 1, h = texture != null && texture.height > 0 ? texture.height : 1;
                // Always the four rect corners; Unity returns one UV per vertex of the sprite
                // mesh, which for Tight sprites can be more than four.
                return new[] { new Vector2(rect.xMin / w, rect.yMax / h), new Vector2(rect.xMax / w, rect.yMax / h), new Vector2(rect.xMax / w, rect.yMin / h), new Vector2(rect.xMin / w, rect.yMin / h) };
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) => Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);
        // no sprite physics: the fallback shape is not made
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border, bool generateFallbackPhysicsShape) => Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, border);
        // pivot is given normalized (0..1) and kept in pixels, as the engine does
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (texture == null) return null;
            // extrude and meshType are not used, so bounds and uv always describe the full rect.
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, border = border, name = texture.name };
        }
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public int fontSize { get; private set; }
        /// <summary>
        /// No operating-system font is loaded; only the name and size are kept.
        /// </summary>
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname) { fontSize = size };
        public static Font CreateDynamicFontFromOSFont(string[] fontnames, int size) => new Font(fontnames.Length > 0 ? fontnames[0] : "") { fontSize = size };
    }
}
