/*
 * Pixelation effect: sets _Amount to pixelAmount columns and rows in proportion to the source
 * aspect, e.g. 300 columns at 1920x1080 gives 168.75 rows, then blits once.
 */
using UnityEngine;
namespace game.mono.screen
{
    public abstract class PostFx_Pixel_Dll : PostFxBase
    {
        public int pixelAmount = 300;

        public void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (material)
            {
                float w = pixelAmount;
                float h = source.height * pixelAmount / (float)source.width;
                var amount = new Vector2(w, h);
                material.SetVector("_Amount", amount);
                Graphics.Blit(source, destination, material);
            }
            else
            {
                Graphics.Blit(source, destination);
            }
        }
    }
}
