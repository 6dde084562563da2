/*
 * Radial blur that builds its own material from a shader found by name on first use. Pass 0 blurs
 * the source around blurCenter into a downsampled temporary, and pass 1 blends it with the source
 * using lerpFactor, nearFactor and sampleCount. At lerpFactor 0.001 or below the frame is copied
 * unchanged and no material is created.
 */
using UnityEngine;
namespace game.mono.screen
{
    [RequireComponent(typeof(Camera))]
    public abstract class PostFx_RadiaBlur_Dll : MonoBehaviour
    {
        public static double prevTime;

        /// <summary>
        /// 模糊系数
        /// </summary>
        [Range(0.0f, 0.05f)]
        public float blurFactor = 0.02f;

        /// <summary>
        /// 原图与模糊图的混合系数
        /// </summary>
        [Range(0.0f, 5f)]
        public float lerpFactor = 2f;

        /// <summary>
        /// 采样次数
        /// </summary>
        [Range(1, 10)]
        public int sampleCount = 6;

        /// <summary>
        /// 降采样级数:越大越模糊;
        /// 如果在移动端可以设置为2
        /// </summary>
        public int downSampleFactor = 2;

        /// <summary>
        /// 模糊中心:默认为屏幕中心
        /// </summary>
        public Vector2 blurCenter = new Vector2(0.5f, 0.5f);
        [Range(0.0f, 0.5f)]
        public float nearFactor = 0.0f;
        private Material _material;

        /// <summary>
        /// Static and created on first render, so the IDs are resolved once and shared by all
        /// instances.
        /// </summary>
        private static IntProperty property;

        protected void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (lerpFactor > 0.001f)
            {
                if (property == null)
                {
                    property = new IntProperty();
                }
                if (_material == null)
                {
                    _material = new Material(Shader.Find("Pure/Screen/RadiaBlur"));
                }
                // Used as a shift as it stands: 2 gives a quarter of the width and height, e.g.
                // 1920x1080 becomes 480x270.
                var clampedDownSample = downSampleFactor;
                var tempRt = RenderTexture.GetTemporary(source.width >> clampedDownSample,
                    source.height >> clampedDownSample, 0, source.format);
                _material.SetFloat(property.blurFactor, blurFactor);
                _material.SetVector(property.blurCenter, blurCenter);
                Graphics.Blit(source, tempRt, _material, 0);
                _material.SetTexture(property.blurTex, tempRt);
                _material.SetFloat(property.lerpFactor, lerpFactor);
                _material.SetFloat(property.nearFactor, nearFactor);
                _material.SetInt(property.sampleCount, sampleCount);
                Graphics.Blit(source, destination, _material, 1);
                // Released in the same frame; nothing is kept between frames.
                RenderTexture.ReleaseTemporary(tempRt);
            }
            else
            {
                Graphics.Blit(source, destination);
            }
        }

        /// <summary>
        /// Holds the shader property IDs, resolved when the single shared instance is constructed.
        /// </summary>
        private sealed class IntProperty
        {
            public int blurFactor = Shader.PropertyToID("_BlurFactor");
            public int blurCenter = Shader.PropertyToID("_BlurCenter");
            public int blurTex = Shader.PropertyToID("_BlurTex");
            public int lerpFactor = Shader.PropertyToID("_LerpFactor");
            public int nearFactor = Shader.PropertyToID("_NearFactor");
            public int sampleCount = Shader.PropertyToID("_SampleCount");
        }
    }
}
