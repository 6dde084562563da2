/*
 * Grades the camera image with a ColorMatrix. OnEnable looks up the shader when none is set,
 * before the base's OnEnable runs. OnRenderImage passes the matrix and the offset to the material
 * and blits through it.
 */
using pure.utils.color;
using UnityEngine;

namespace game.mono.screen
{
    /// <summary>
    /// Screen colour grading through a colour matrix (hue, saturation, brightness, contrast).
    /// </summary>
    public abstract class PostFx_Color_Dll : PostFxBase
    {
        public ColorMatrix color;

        private static readonly int s_matrix = Shader.PropertyToID("_ColorMatrix");
        private static readonly int s_offset = Shader.PropertyToID("_ColorOffset");

        protected override void OnEnable()
        {
            if (!shader)
            {
                shader = Shader.Find("Pure/Screen/ColorMatrix");
            }
            base.OnEnable();
        }

        protected void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // Without a material, the image is copied through unchanged.
            if (!material)
            {
                Graphics.Blit(source, destination);
                return;
            }
            // Both values are set on every frame, so changes to color show on the next rendered
            // frame.
            material.SetMatrix(s_matrix, color.GetMatrix());
            material.SetVector(s_offset, color.GetOffset());
            Graphics.Blit(source, destination, material);
        }
    }
}
