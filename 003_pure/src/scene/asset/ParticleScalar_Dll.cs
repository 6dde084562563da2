/*
 * Each time a camera is about to render this object, writes the object's camera-space position and
 * its world scale into the _Position and _Scale material properties.
 */
using UnityEngine;

namespace pure.scene.asset {
    public abstract class ParticleScalar_Dll : MonoBehaviour {
        private static readonly int Position = Shader.PropertyToID("_Position");
        private static readonly int Scale = Shader.PropertyToID("_Scale");

        private Renderer _renderer;


        protected void Awake() {
            _renderer = GetComponent<Renderer>();
        }

        protected void OnWillRenderObject() {
            if (_renderer) {
                // In play mode this writes to the renderer's own material instance, so other
                // renderers that share the material are not affected; in edit mode it writes to
                // the shared material.
                var mat = Application.isPlaying ? _renderer.material : _renderer.sharedMaterial;
                if (mat) {
                    // Camera.current is the camera rendering right now, so the position is
                    // recomputed in each camera's space.
                    var m4 = Camera.current.worldToCameraMatrix;
                    var p = m4.MultiplyPoint(transform.position);
                    var s = transform.lossyScale;

                    mat.SetVector(Position, (Vector4)p);
                    mat.SetVector(Scale, (Vector4)s);
                }
            }
        }
    }
}
