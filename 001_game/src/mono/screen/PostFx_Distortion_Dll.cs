/*
 * Screen distortion effect. A hidden child camera copies the host camera but culls only layer 19,
 * and renders those objects with maskShader into a small half-float mask texture. OnRenderImage
 * passes that mask, a noise texture, timeFactor and strength to the effect material and does a
 * single blit. Without a material or mask camera, the frame is copied unchanged. The mask camera
 * and texture are created on enable and kept until destroy.
 */
using pure.utils.material;
using UnityEngine;
using UnityEngine.Serialization;
namespace game.mono.screen
{
    public abstract class PostFx_Distortion_Dll : PostFxBase
    {
        private static int kDistortTimeFactor;
        private static int kDistortStrength;
        /// <summary>
        /// Guard so the two property IDs are looked up once and shared by every instance.
        /// </summary>
        private static bool k_init;

        [FormerlySerializedAs("NoiseTexture")]
        public Texture noiseTex;

        [Range(0, 1)]
        [FormerlySerializedAs("DistortTimeFactor")]
        public float timeFactor = 0.15f;
        [Range(0, 0.2f)]
        [FormerlySerializedAs("DistortStrength")]
        public float strength = 0.01f;
        [Range(1, 8)]
        public int sampleRate = 4;

        private Camera _additionalCam;
      
        private RenderTexture _renderTexture;
        public Shader maskShader;


        private static void init_k()
        {
            if (!k_init)
            {
                k_init = true;
                kDistortTimeFactor = Shader.PropertyToID("_DistortTimeFactor");
                kDistortStrength = Shader.PropertyToID("_DistortStrength");
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            ensure_extra_camera();
            init_k();
        }

        public void OnRenderImage(
            RenderTexture source,
            RenderTexture destination)
        {
            if (material&&_additionalCam)
            {
                // The mask camera is disabled, so it draws only on this explicit call, each frame,
                // right before the material reads the mask.
                _additionalCam.RenderWithShader(maskShader, "");
                material.SetTexture(ShaderProperty.NoiseTex, noiseTex);
                material.SetTexture(ShaderProperty.MaskTex, _renderTexture);
                material.SetFloat(kDistortTimeFactor, timeFactor);
                material.SetFloat(kDistortStrength, strength);
                Graphics.Blit(source, destination, material);
            }
            else
            {
                Graphics.Blit(source, destination);
            }
        }


        private void ensure_extra_camera()
        {
            if (!_additionalCam)
            {
                GameObject additionalCamObj =
            new GameObject("__DISTORT_MASK_CAMERA__", typeof(Camera)) ;

                additionalCamObj.transform.SetParent(transform, false);
                additionalCamObj.transform.localPosition = Vector3.zero;
                additionalCamObj.transform.localRotation = Quaternion.identity;
                additionalCamObj.transform.localScale = Vector3.one;
                //允许删除camera
                additionalCamObj.hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;
                _additionalCam = additionalCamObj.GetComponent<Camera>();
                // CopyFrom runs first because it would overwrite the clear, background, depth and
                // mask settings applied after it.
                _additionalCam.CopyFrom(renderCamera);
                _additionalCam.clearFlags = CameraClearFlags.SolidColor;
                _additionalCam.backgroundColor = Color.black;
                _additionalCam.depth = renderCamera.depth - 1;
              
                // A culling mask of only layer 19 means only objects on that layer reach the mask;
                // everything else stays black from the solid clear.
                _additionalCam.cullingMask =  1 << 19;
            }
            if (!_renderTexture)
            {
                // sampleRate is a right shift, so each step halves both sides; at 1920x1080 and
                // the default 4 the mask is 120x67. The size is fixed when the texture is first
                // created.
                _renderTexture =RenderTexture.GetTemporary( Screen.width >> sampleRate, Screen.height >> sampleRate, 0, RenderTextureFormat.RHalf);
            }
            _additionalCam.targetTexture = _renderTexture;
            _additionalCam.RenderWithShader(maskShader, "");
            // Disabled so Unity never renders it on its own schedule.
            _additionalCam.enabled = false;
          
        }

        protected override void OnDestroy()
        {
            if (_renderTexture)
            {
                // The texture came from GetTemporary, so it goes back through ReleaseTemporary.
                RenderTexture.ReleaseTemporary(_renderTexture);
                _renderTexture = null;
            }

            if (_additionalCam)
            {
                // Destroys the whole child object, not just its Camera component.
                DestroyImmediate(_additionalCam.gameObject);
                _additionalCam = null;
            }
            base.OnDestroy();
        }
    }
}
