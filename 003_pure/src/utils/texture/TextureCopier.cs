/*
 * Static helpers that draw a source texture into a pixel rectangle of a RenderTexture and copy
 * between Texture2D regions. GraphicBlit builds a matrix that places a unit quad over the
 * rectangle and draws it with Graphics.Blit. GlBlit draws the same kind of quad with
 * immediate-mode GL calls. The clear helpers feed tiny solid-colour textures to GraphicBlit.
 * Materials and helper textures are created lazily and cached in static fields.
 */
using pure.utils.material;
using UnityEngine;
using UnityEngine.Rendering;
namespace pure.utils.texture
{
    public static class TextureCopier
    {
        static Material s_bg_mat;
        /// <summary>
        /// Recreated whenever the cached material is null or destroyed.
        /// </summary>
        static Material graphic_blit_mat
        {
            get
            {
                if (!s_bg_mat)
                {
                    s_bg_mat = new Material(Shader.Find("Screen/TextureBlit"));
                }
                return s_bg_mat;
            }
        }
        static Material s_material;
        static Material copyMaterial
        {
            get
            {
                if (!s_material)
                {
                    s_material = new Material(Shader.Find("Pure/Screen/SimpleCopy"));
                }
                return s_material;
            }
        }
        static readonly Texture2D color_tex = new Texture2D(2, 2, TextureFormat.ARGB32, false)
        {
            wrapMode = TextureWrapMode.Clamp
        };
        static Texture2D clear_tex;
        /// <summary>
        /// Shared scratch pixels for both 2x2 helper textures; each clear fills the array before
        /// uploading.
        /// </summary>
        static readonly Color[] colors = new Color[4];
        public static void ClearWithGraphicBlit(Rect position, RenderTexture tex)
        {
            // The transparent texture is built once and reused for every clear to Color.clear.
            if (!clear_tex)
            {
                Texture2D texure = new Texture2D(2, 2, TextureFormat.ARGB32, false)
                {
                    wrapMode = TextureWrapMode.Clamp
                };
                clear_tex = texure;
                for (int i = 0; i < colors.Length; ++i)
                {
                    colors[i] = Color.clear;
                }
                clear_tex.SetPixels(colors);
                clear_tex.Apply();
            }
            GraphicBlit(position, clear_tex, tex, null, 0);
        }
        public static void ClearWithGraphicBlit(Rect position, RenderTexture tex, Color color)
        {
            if (color == Color.clear)
            {
                ClearWithGraphicBlit(position, tex);
                return;
            }
            for (int i = 0; i < colors.Length; ++i)
            {
                colors[i] = color;
            }
            // color_tex is refilled and uploaded again on every call with a non-clear colour.
            color_tex.SetPixels(colors);
            color_tex.Apply();
            GraphicBlit(position, color_tex, tex, null, 0);
        }
        static readonly int ImageMVP = Shader.PropertyToID("_ImageMVP");
        public static void GraphicBlit(Rect position, Texture src, RenderTexture dst, Material fxMaterial = null
            , int passNr = 0)
        {
            if (!fxMaterial || fxMaterial == null)
            {
                fxMaterial = graphic_blit_mat;
            }
            float dw = 1f / dst.width;
            float dh = 1f / dst.height;
            // 计算矩阵需要的参数,这里要把视口范围的int值换算成uv范围的float值
            float l = position.x * 2 * dw - 1.0f;
            // Example: a dst 256 pixels wide with position.x 64 and width 128 gives l = 64*2/256 -
            // 1 = -0.5 and r = 192*2/256 - 1 = 0.5.
            float r = position.xMax * 2 * dw - 1.0f;
            float b = position.y * 2 * dh - 1.0f;
            float t = position.yMax * 2 * dh - 1.0f;
            // 计算矩阵
            Matrix4x4 m = Matrix4x4.identity;
            // The scale and offset map the quad's 0..1 coordinates onto l..r and b..t, so x = 0
            // lands on l and x = 1 lands on r.
            m.m00 = r - l;
            m.m03 = l;
            m.m11 = t - b;
            m.m13 = b;
            m.m23 = -1;
            m.m33 = 1;
            // GetGPUProjectionMatrix with true adjusts the matrix to the graphics API's
            // conventions for rendering into a texture.
            fxMaterial.SetMatrix(ImageMVP, GL.GetGPUProjectionMatrix(m, true));
            fxMaterial.SetTexture(ShaderProperty.MainTex, src);

            // 渲染到rt上
            dst.DiscardContents();
            Graphics.Blit(src, dst, fxMaterial, passNr);
        }
        public static void GlBlit(Rect rc, Texture src,RenderTexture dst, Material fxMaterial = null
            , int passNr = 0)
        {
            Graphics.SetRenderTarget(dst);
            // ??= replaces only a real null reference, not a destroyed material.
            fxMaterial ??=copyMaterial;
            fxMaterial.SetTexture(ShaderProperty.MainTex, src);
            // SetPass applies the material's current properties, so the texture must be set before
            // it.
            fxMaterial.SetPass(passNr);
            float dw = 1f / dst.width;
            float dh = 1f / dst.height;
            var mp = rc;
            // GL.LoadOrtho spans 0..1 across the target, so pixels are divided by its size; e.g.
            // rc (128, 64, 256, 128) on a 512x256 target becomes (0.25, 0.25, 0.5, 0.5).
            mp.x = mp.x * dw;
            mp.y = mp.y * dh;
            mp.width = mp.width * dw;
            mp.height = mp.height * dh;
            GL.PushMatrix();
            GL.LoadOrtho();
            GL.Begin(GL.QUADS);
            GL.Color(Color.white);
            GL.TexCoord(new Vector3(0, 0));
            GL.Vertex3(mp.xMin, mp.yMin, 0.1f);
            GL.TexCoord(new Vector3(1, 0));
            GL.Vertex3(mp.xMax, mp.yMin, 0.1f);
            GL.TexCoord(new Vector3(1, 1));
            GL.Vertex3(mp.xMax, mp.yMax, 0.1f);
            GL.TexCoord(new Vector3(0, 1));
            GL.Vertex3(mp.xMin, mp.yMax, 0.1f);
            GL.End();
            GL.PopMatrix();
        }
        public static void CopyTexture(Texture2D src, Rect srcRect, Texture2D dst, Rect dstRect, bool applyImediatorly = false)
        {
            // Without GPU copy support, pixels go through the CPU. That path needs readable
            // textures and a dstRect the same size as srcRect, since the block that is read fills
            // the block that is written.
            if (SystemInfo.copyTextureSupport == CopyTextureSupport.None)
            {
                var colors = src.GetPixels((int)srcRect.x, (int)srcRect.y, (int)srcRect.width, (int)srcRect.height);
                dst.SetPixels((int)dstRect.x, (int)dstRect.y, (int)dstRect.width, (int)dstRect.height, colors);
            }
            else
            {
                // The GPU path copies mip 0 of slice 0 and uses only dstRect's position.
                Graphics.CopyTexture(src, 0, 0, (int)srcRect.x, (int)srcRect.y, (int)srcRect.width, (int)srcRect.height
                   , dst, 0, 0, (int)dstRect.x, (int)dstRect.y);
            }
            // Apply uploads CPU-side pixels, so it matters only on the CPU path and only when
            // requested.
            if (applyImediatorly && SystemInfo.copyTextureSupport == CopyTextureSupport.None)
            {
                dst.Apply();
            }
        }
    }
}
