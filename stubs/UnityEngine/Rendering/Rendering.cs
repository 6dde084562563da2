// Stand-in for the Unity engine: UnityEngine.Rendering (command buffers and render-state enums, plain holders).
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public enum LightProbeUsage { Off = 0, BlendProbes = 1, UseProxyVolume = 2, CustomProvided = 4 }
    public enum ReflectionProbeUsage { Off, BlendProbes, BlendProbesAndSkybox, Simple }
    public enum BlendMode { Zero, One, DstColor, SrcColor, OneMinusDstColor, SrcAlpha, OneMinusSrcColor, DstAlpha, OneMinusDstAlpha, SrcAlphaSaturate, OneMinusSrcAlpha }
    public enum CompareFunction { Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }
    public enum CullMode { Off, Front, Back }
    public enum IndexFormat { UInt16, UInt32 }
    public enum StencilOp { Keep, Zero, Replace, IncrementSaturate, DecrementSaturate, Invert, IncrementWrap, DecrementWrap }
    public enum ColorWriteMask { Alpha = 1, Blue = 2, Green = 4, Red = 8, All = 15 }
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
    public enum DefaultReflectionMode { Skybox, Custom }
    public enum CameraEvent { BeforeDepthTexture, AfterDepthTexture, BeforeDepthNormalsTexture, AfterDepthNormalsTexture, BeforeGBuffer, AfterGBuffer, BeforeLighting, AfterLighting, BeforeFinalPass, AfterFinalPass, BeforeForwardOpaque, AfterForwardOpaque, BeforeImageEffectsOpaque, AfterImageEffectsOpaque, BeforeSkybox, AfterSkybox, BeforeForwardAlpha, AfterForwardAlpha, BeforeImageEffects, AfterImageEffects, AfterEverything }
    public enum BuiltinRenderTextureType { None = 0, CurrentActive = 1, CameraTarget = 2, Depth = 3, DepthNormals = 4 }

    public struct RenderTargetIdentifier
    {
        public readonly BuiltinRenderTextureType type;
        public readonly int nameID;
        public readonly Texture texture;
        public RenderTargetIdentifier(BuiltinRenderTextureType type) { this.type = type; nameID = -1; texture = null; }
        public RenderTargetIdentifier(int nameID) { type = BuiltinRenderTextureType.None; this.nameID = nameID; texture = null; }
        public RenderTargetIdentifier(Texture tex) { type = BuiltinRenderTextureType.None; nameID = -1; texture = tex; }
        public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) => new RenderTargetIdentifier(type);
        public static implicit operator RenderTargetIdentifier(int nameID) => new RenderTargetIdentifier(nameID);
        public static implicit operator RenderTargetIdentifier(Texture tex) => new RenderTargetIdentifier(tex);
    }

    public struct SphericalHarmonicsL2
    {
        /// <summary>
        /// Once a value is set, copies of the struct share this array, so setting through one copy
        /// changes the others; Unity's struct holds its 27 floats by value.
        /// </summary>
        private float[] m_Coefficients;
        public float this[int rgb, int coefficient]
        {
            // The pair (0, 9) reaches the same slot as (1, 0) with no error, where Unity throws
            // for an index out of range.
            get => m_Coefficients == null ? 0f : m_Coefficients[rgb * 9 + coefficient];
            set { m_Coefficients ??= new float[27]; m_Coefficients[rgb * 9 + coefficient] = value; }
        }
    }

    // records the commands; with no GPU, executing them draws nothing
    public class CommandBuffer
    {
        /// <summary>
        /// Only command names are kept, never their arguments.
        /// </summary>
        private readonly List<string> m_Commands = new List<string>();
        public void Clear() { m_Commands.Clear(); }
        public void Release() { m_Commands.Clear(); }
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest) { m_Commands.Add("Blit"); }
        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor) { m_Commands.Add("ClearRenderTarget"); }
        public void DrawRenderer(Renderer renderer, Material material, int submeshIndex) { m_Commands.Add("DrawRenderer"); }
        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer, FilterMode filter, RenderTextureFormat format) { m_Commands.Add("GetTemporaryRT"); }
        public void SetGlobalTexture(string name, RenderTargetIdentifier value) { m_Commands.Add("SetGlobalTexture"); }
        public void SetRenderTarget(RenderTargetIdentifier rt) { m_Commands.Add("SetRenderTarget"); }
    }
}
