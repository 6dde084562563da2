using UnityEngine;

namespace pure.utils.memory
{
    public static class ComponentExtension
    {
        /// <summary>
        /// The renderer's own copies of its materials, which may be changed without touching the
        /// shared ones.
        /// </summary>
        public static Material[] GetMaterials(this Renderer renderer)
        {
            return renderer.materials;
        }

        /// <summary>
        /// Gives the other source this one's clip and play settings.
        /// </summary>
        public static void CopyTo(this AudioSource from, AudioSource to)
        {
            to.clip = from.clip;
            to.volume = from.volume;
            to.pitch = from.pitch;
            to.loop = from.loop;
            to.playOnAwake = from.playOnAwake;
        }
    }
}
