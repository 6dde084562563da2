using UnityEngine;

namespace pure.utils.memory
{
    public static class RendererExtension
    {
        /// <summary>
        /// The renderer's own copies of its materials, which may be changed without touching the
        /// shared ones.
        /// </summary>
        public static Material[] GetMaterials(this Renderer renderer)
        {
            return renderer.materials;
        }
    }
}
