/*
 * Outlines one target object at a time. StartRender records a command buffer that clears a
 * downsampled mask texture, draws every submesh of the listed renderers with a flat-color material
 * into it, and enables the component; StopRender clears the buffer and disables it. OnRenderImage
 * runs the buffer each frame, blurs the mask in vertical and horizontal passes, combines the blur
 * with the mask in pass 1 and draws the outline over the frame in pass 2.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;
namespace game.mono.screen
{
    //正常来讲 指定后处理脚本需要一个指定的可写的后处理shader 并且需要shader描述清楚GUI显示的参数
    //此处进行统一化设置，使其可以免shader挂载脚本
    public abstract class PostFx_Outline_Dll : PostFxBase
    {
        public Color outlineColor = Color.white;

        [Range(0.0f, 10.0f)] public float outlineStrength = 0.5f;

        public Shader outlineShader;

        //是否半分辨率
        public int downSample;

        //边界扩展倍数
        public float sampleScale = 1f;

        public int iteration;

        /// <summary>
        /// Property IDs are resolved once at class load and shared by all instances.
        /// </summary>
        private static int s_outline_color = Shader.PropertyToID("_OutlineColor");
        private static int s_offset = Shader.PropertyToID("_Offsets");
        private static int s_blurTex = Shader.PropertyToID("_BlurTex");
        private static int s_strength = Shader.PropertyToID("_OutlineStrength");

        private RenderTexture _rt;
        private CommandBuffer _cmd;

        private Material _outlineMaterial;

        private GameObject _target;

        protected override void OnEnable()
        {
            // Runs before base.OnEnable so a default shader assigned here is the one the base
            // looks up again by name and later builds `material` from.
            ensure_enviorment();
            make_texture();
            base.OnEnable();
        }

        private void ensure_enviorment()
        {
            if (!shader)
            {
                shader = Shader.Find("Pure/Screen/OutLinePostEffect");
            }
            if (!outlineShader)
            {
                outlineShader = Shader.Find("Pure/Bake/ColorOnly");
            }
            if (!_outlineMaterial)
                _outlineMaterial = PostFxBase.GenerateMaterial(outlineShader);
            if (_cmd == null)
            {
                _cmd = new CommandBuffer();
            }
        }

        private void make_texture()
        {
            if (_rt)
            {
                RenderTexture.ReleaseTemporary(_rt);
            }
            // downSample is a shift: 0 keeps full size, and 1 turns 1920x1080 into 960x540. The
            // size is fixed until the texture is remade.
            _rt = RenderTexture.GetTemporary(Screen.width >> downSample, Screen.height >> downSample, 0);
        }

        public void StartRender(GameObject obj, IEnumerable<OutlineIdentifier> identifier)
        {
            // Calling again with the current object does nothing, so the buffer is not
            // re-recorded; a different object replaces the previous recording.
            if (!obj || obj == _target)
                return;
            _target = obj;
            ensure_enviorment();
            if (!_outlineMaterial || _cmd == null)
                return;
            if (!_rt)
                make_texture();
            var cam = GetComponent<Camera>();
            // ORs in Depth so other depth texture flags already set stay on.
            cam.depthTextureMode = cam.depthTextureMode | DepthTextureMode.Depth;
            _cmd.Clear();
            _cmd.SetRenderTarget(_rt);
            _cmd.ClearRenderTarget(true, true, Color.clear);
            int tmp = Shader.PropertyToID("__decp");
            _cmd.GetTemporaryRT(tmp, -1, -1, 16, FilterMode.Bilinear, RenderTextureFormat.RHalf);
            _cmd.Blit(BuiltinRenderTextureType.Depth, tmp);
            _cmd.SetGlobalTexture("__decp", BuiltinRenderTextureType.Depth);
            // Resets the target to _rt after the depth blit changed it, so the renderer draws
            // below land in the mask.
            _cmd.SetRenderTarget(_rt);
            // The identifiers are read once, at record time. Each submesh index below id.submesh
            // gets its own draw.
            foreach (var id in identifier)
            {
                for (int i = 0; i < id.submesh; i++)
                    _cmd.DrawRenderer(id.renderer, _outlineMaterial, i);
            }

            // Enabling the component makes Unity call OnRenderImage, which runs the recorded
            // buffer.
            enabled = true;
        }

        public void StopRender(GameObject o)
        {
            // Only the object currently outlined can stop it; calls for other objects are ignored.
            if (_target == o)
            {
                _target = null;
                if (_cmd != null)
                {
                    _cmd.Clear();
                }
                enabled = false;
            }
        }

        private void clearup()
        {
            if (_rt)
            {
                // Returned through ReleaseTemporary because it came from GetTemporary.
                RenderTexture.ReleaseTemporary(_rt);
                _rt = null;
            }
            if (_outlineMaterial)
            {
                DestroyImmediate(_outlineMaterial);
                _outlineMaterial = null;
            }
            if (_cmd != null)
            {
                _cmd.Release();
                _cmd = null;
            }
        }

        protected override void OnDestroy()
        {
            // The base destroys the effect material, and clearup frees the outline material, the
            // mask texture and the command buffer.
            base.OnDestroy();
            clearup();
        }

        protected void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // If any piece is missing, the frame is copied unchanged.
            if (!_target || !_outlineMaterial || !material || _cmd == null)
            {
                Graphics.Blit(source, destination);
            }
            else
            {
                // Set before the buffer runs, so the recorded draws use the current outlineColor
                // each frame.
                _outlineMaterial.SetColor(s_outline_color, outlineColor);
                Graphics.ExecuteCommandBuffer(_cmd);
                RenderTexture rt1 = RenderTexture.GetTemporary(source.width >> downSample, source.height >> downSample, 0);
                RenderTexture rt2 = RenderTexture.GetTemporary(source.width >> downSample, source.height >> downSample, 0);
                material.SetVector(s_offset, new Vector4(0f, sampleScale, 0f, 0f));
                Graphics.Blit(_rt, rt1, material, 0);
                material.SetVector(s_offset, new Vector4(sampleScale, 0, 0f));
                Graphics.Blit(rt1, rt2, material, 0);
                // With iteration at its default of 0, only the single vertical and horizontal pair
                // above runs.
                for (int i = 0; i < iteration; i++)
                {
                    material.SetVector(s_offset, new Vector4(0, sampleScale, 0f));
                    Graphics.Blit(rt2, rt1, material, 0);
                    material.SetVector(s_offset, new Vector4(sampleScale, 0, 0f));
                    Graphics.Blit(rt1, rt2, material, 0);
                }
                material.SetTexture(s_blurTex, rt2);
                // Pass 1 reads the blur from _BlurTex and the mask as its main texture, writing
                // into rt1, which is free again.
                Graphics.Blit(_rt, rt1, material, 1);
                material.SetTexture(s_blurTex, rt1);
                material.SetFloat(s_strength, outlineStrength);
                // Pass 2 draws the source to the destination, using rt1 as _BlurTex and scaling by
                // outlineStrength.
                Graphics.Blit(source, destination, material, 2);
                RenderTexture.ReleaseTemporary(rt1);
                RenderTexture.ReleaseTemporary(rt2);
            }
        }
    }
}
