/*
 * Full-screen effect that also runs in the editor. With a material set, it advances a timer by
 * frame delta, passes it to the shader as _CurTime and blits through the material. Without a
 * material it copies the image unchanged.
 */
using UnityEngine;

namespace mono.screen {
    [ExecuteInEditMode]
    public class PE_WaterDrop:MonoBehaviour {
        public Material material;

        /// <summary>
        /// Starts at 1 and only advances while a material is assigned.
        /// </summary>
        private float _timeX = 1.0f;

        void Start() {
        }

        void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture) {
            if (material != null) {
                _timeX += Time.deltaTime;
                // Wraps once the timer passes 100, so a value of 100.01 resets to 0 and the shader
                // time restarts.
                if (_timeX > 100)
                    _timeX = 0;
                material.SetFloat("_CurTime", _timeX);

                Graphics.Blit(sourceTexture, destTexture, material);
            }
            else {
                Graphics.Blit(sourceTexture, destTexture);
            }
        }

        void OnValidate() {
        }

        void Update() {

        }
        void OnDisable() {
        }
    }
}
