/*
 * Outline effect driven by a hidden second camera. OnEnable builds a downscaled render texture and
 * a disabled child camera that copies the main camera's settings through ShadowMath.CopySetting
 * and draws into that texture. Each frame, OnRenderImage renders that camera, optionally replacing
 * shaders with outlineShader by the "RenderTarget" tag. It then blurs the capture with alternating
 * vertical and horizontal passes of the effect material. Pass 1 combines the blur with the raw
 * capture, and pass 2 applies the result to the frame. OnDisable frees the texture and destroys
 * the camera object, so the next OnEnable rebuilds both.
 */
using pure.utils.mathTools;
using UnityEngine;
using UnityEngine.Rendering;

namespace game.mono.screen
{
    public abstract class PostFx_OcclusionOutlineCamera_Dll : PostFxBase
    {
        public Shader outlineShader;

        public float sampleScale = 1f;
        public int downScale = 1;
        public int iteration = 2;
        public CompareFunction ztest = CompareFunction.LessEqual;

        public Color outlineColor = Color.red;
        [Range(0f, 10f)] public float outlineStrength = 3;
        public GameObject target;

        private RenderTexture _renderTexture;
        private Material _outlineMaterial;
        private Camera _additionCamera, _main;

        public bool replaceShader = false;

        protected override void OnEnable()
        {
            // With no outlineShader nothing is built, _renderTexture stays null and OnRenderImage
            // only copies the frame.
            if (outlineShader)
            {
                _main = GetComponent<Camera>();
                if (Application.isPlaying)
                {
                    if (outlineShader)
                        outlineShader = Shader.Find(outlineShader.name);
                }
                if (!_outlineMaterial)
                    _outlineMaterial = new Material(outlineShader);
                if (!_renderTexture)
                {
                    // Picks ARGBHalf only when the main camera has HDR off and the platform
                    // supports ARGBHalf; otherwise it uses ARGB32.
                    RenderTextureFormat format = !_main.allowHDR &&
                        SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf) ? RenderTextureFormat.ARGBHalf : RenderTextureFormat.ARGB32;
                    // downScale is a shift: 1 turns 1920x1080 into 960x540. The 24-bit depth
                    // buffer lets the extra camera depth-test its objects.
                    _renderTexture = new RenderTexture((Screen.width) >> downScale, (Screen.height) >> downScale, 24, format)
                    {
                        hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild,
                        autoGenerateMips = false,
                    };
                }
                create_add_camera();
            }
        }

        private void create_add_camera()
        {
            if (!_additionCamera)
            {
                GameObject additionalCamObj = new GameObject(
                 "__OUTLINE_CAMERA__")
                {
                    hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild
                };
                additionalCamObj.transform.SetParent(transform, false);
                _additionCamera = additionalCamObj.AddComponent<Camera>();
                _additionCamera.enabled = false;
                // Settings are copied first, then target, depth mode, clear and depth are
                // overridden.
                ShadowMath.CopySetting(_main, _additionCamera);
                _additionCamera.targetTexture = _renderTexture;
                _additionCamera.depthTextureMode = DepthTextureMode.Depth;
                _additionCamera.clearFlags = CameraClearFlags.SolidColor;
                // A transparent black clear leaves pixels with no rendered object at zero in the
                // capture.
                _additionCamera.backgroundColor = new Color(0, 0, 0, 0);
                _additionCamera.depth = 10;
            }
        }

        protected void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (!material || !_renderTexture)
                Graphics.Blit(source, destination);
            else
            {
                // Blur buffers use the source size shifted by downScale, which matches
                // _renderTexture when the source is screen-sized.
                int width = source.width >> downScale;
                int height = source.height >> downScale;
                _renderTexture.DiscardContents();
                if (replaceShader)
                {
                    // With a replacement tag, only objects whose shader has a "RenderTarget" tag
                    // are drawn, each with the matching subshader of outlineShader.
                    _additionCamera.RenderWithShader(outlineShader, "RenderTarget");
                }
                else
                {
                    _additionCamera.Render();
                }
                RenderTexture rtup = RenderTexture.GetTemporary(width, height, 0,
                    RenderTextureFormat.ARGB32);
                RenderTexture rtdown = RenderTexture.GetTemporary(width, height, 0,
                    RenderTextureFormat.ARGB32);
                // The first blur pair runs vertical then horizontal; the x and y of _offsets pick
                // the direction.
                material.SetVector("_offsets",
                    new Vector4(0f, sampleScale, 0f, 0f));
                Graphics.Blit(_renderTexture, rtup, material, 0);
                material.SetVector("_offsets",
                    new Vector4(sampleScale, 0, 0f));
                Graphics.Blit(rtup, rtdown, material, 0);
                // Each iteration adds one more vertical and horizontal pair; the default of 2
                // gives three pairs, or six blur blits.
                for (int i = 0; i < iteration; i++)
                {
                    rtup.DiscardContents();
                    material.SetVector("_offsets", new Vector4(0, sampleScale, 0f));
                    Graphics.Blit(rtdown, rtup, material, 0);
                    material.SetVector("_offsets", new Vector4(sampleScale, 0, 0f));
                    rtdown.DiscardContents();
                    Graphics.Blit(rtup, rtdown, material, 0);
                }
                // Pass 1 reads the blur from _BlurTex and the raw capture as its main texture, and
                // reuses rtup for its output.
                material.SetTexture("_BlurTex", rtdown);
                rtup.DiscardContents();
                Graphics.Blit(_renderTexture, rtup, material, 1);
                // rtup now holds the pass 1 result, which pass 2 reads as _BlurTex while drawing
                // the source to the destination.
                material.SetTexture("_BlurTex", rtup);
                material.SetFloat("_OutlineStrength", outlineStrength);
                Graphics.Blit(source, destination, material, 2);
                RenderTexture.ReleaseTemporary(rtup);
                RenderTexture.ReleaseTemporary(rtdown);
            }
        }

        private void release_rt()
        {
            if (_additionCamera)
            {
                // Detaches the texture first so the camera does not keep a destroyed target.
                _additionCamera.targetTexture = null;
            }
            if (_renderTexture)
            {
                // This texture was made with `new`, so it is destroyed rather than returned to the
                // temporary pool.
                DestroyImmediate(_renderTexture);
                _renderTexture = null;
            }
        }

        protected void OnGUI()
        {
            if (_renderTexture)
                GUI.Box(new Rect(0, 0, 300, 300.0f * Screen.height / Screen.width), _renderTexture);
        }

        protected void OnDisable()
        {
            release_rt();
            if (_additionCamera)
            {
                // After this, the destroyed reference tests false, so create_add_camera builds a
                // new camera on the next enable.
                DestroyImmediate(_additionCamera.gameObject);
            }
        }
    }
}
