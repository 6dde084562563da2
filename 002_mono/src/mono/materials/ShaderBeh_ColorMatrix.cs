/*
 * On each UploadData call, the matrix and offset of a ColorMatrix are written into the renderer's
 * shared material as _ColorMatrix and _ColorOffset.
 */
using pure.utils.color;
using UnityEngine;

namespace mono.materials
{
    [RequireComponent(typeof(Renderer))]
    public class ShaderBeh_ColorMatrix : MonoBehaviour
    {
        [SerializeField] public ColorMatrix colorMatrix;

        private Renderer _renderer;

        public void Start()
        {
            _renderer = GetComponent<Renderer>();
        }

        public void UploadData()
        {
            // The renderer is fetched again here, so uploading works even if Start has not run
            // yet.
            _renderer = gameObject.GetComponent<Renderer>();
            if (_renderer != null && _renderer.sharedMaterial != null)
            {
                // Because this is the shared material, every renderer using it sees the new
                // values.
                _renderer.sharedMaterial.SetMatrix("_ColorMatrix", colorMatrix.GetMatrix());
                _renderer.sharedMaterial.SetVector("_ColorOffset", colorMatrix.GetOffset());
            }
        }
    }
}
