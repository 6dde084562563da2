/*
 * Blurs a downscaled copy of the screen and hands it to a shader pass that blends it with the
 * full-resolution image around a screen centre. OnRenderImage copies the source into a temporary
 * buffer and runs shader pass 0 twice, with the offset along x and then along y. It binds the
 * result as _BlurTex, sets the blend parameters and draws the source through pass 1. Property IDs
 * are looked up once and shared by every instance through a static holder.
 */
#region Using

using pure.refactor;
using UnityEngine;

#endregion

namespace game.mono.screen {
  public abstract class PostFx_DepthViewOfCircle_Dll : PostFxBase {
    // lerp factor
    [Range(0.001f, 5)] public float lerpFactor = 2;
    // sample scale
    [Range(1, 5)] public int sampleScale = 1;
    /// Sample down
    [PropertyDescriptor("屏幕采样缩小系数")] public int downSample = 2;
    /// Blur Center position
    [PropertyDescriptor("屏幕中心")] public Vector2 blurCenter = new Vector2(0.5f, 0.5f);
    [Range(0, 0.5f)] public float nearFactor = 0;

    private static IntProperty property = null;

    protected override void OnEnable()
    {
      // A shader is filled in only when none is assigned, and before base.OnEnable runs.
      if (!shader) {
        shader = Shader.Find("Pure/Screen/DepthViewCircle");
      }
      base.OnEnable();
    }

    protected void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
      // 如果相关参数为真, 则进行模糊处理
      if (lerpFactor <= 0.001f || !material) {
        Graphics.Blit(source, destination);
        return;
      }
      if (property == null) {
        property = new IntProperty();
      }

      var mat = material;
      // 临时缓冲
      var buffer0 = RenderTexture.GetTemporary(source.width >> downSample, source.height >> downSample, 0, source.format);
      var buffer1 = RenderTexture.GetTemporary(source.width >> downSample, source.height >> downSample, 0, source.format);
      Graphics.Blit(source, buffer0);
      mat.SetVector(property.offset, new Vector4(sampleScale, 0, 0, 0));
      Graphics.Blit(buffer0, buffer1, mat, 0);
      mat.SetVector(property.offset, new Vector4(0, sampleScale, 0, 0));
      Graphics.Blit(buffer1, buffer0, mat, 0);
      mat.SetTexture(property.blurTex, buffer0);
      mat.SetFloat(property.lerpFactor, lerpFactor);
      mat.SetFloat(property.nearFactor, nearFactor);
      float camF = transform.forward.y;
      // The z component carries the negated y of this camera's forward vector, so a camera tilted
      // 30 degrees downward sends 0.5.
      mat.SetVector(property.blurCenter, new Vector4(blurCenter.x, blurCenter.y, -camF, 0));

      Graphics.Blit(source, destination, mat, 1);
      // release temp Rt
      RenderTexture.ReleaseTemporary(buffer1);
      RenderTexture.ReleaseTemporary(buffer0);

    }

    private class IntProperty {
      public int blurCenter = Shader.PropertyToID("_BlurCenter");
      public int blurTex = Shader.PropertyToID("_BlurTex");
      public int lerpFactor = Shader.PropertyToID("_LerpFactor");
      public int nearFactor = Shader.PropertyToID("_NearFactor");
      public int offset = Shader.PropertyToID("_Offset");
    }
  } // class PostFx_DepthViewOfCircle_Dll
} // namespace game.mono.screen
