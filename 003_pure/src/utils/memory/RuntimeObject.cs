/*
 * Tracks materials created at runtime in one static set, so Destory can destroy them all at once
 * with DestroyImmediate and empty the set.
 */
using System.Collections.Generic;
using UnityEngine;
namespace pure.utils.memory
{
    public static class RuntimeObject
    {
        private static HashSet<Material> materials = new HashSet<Material>();
        /// <summary>
        /// Renderer.materials returns the renderer's own material instances, which are registered
        /// here before being returned.
        /// </summary>
        public static Material[] GetMaterials(Renderer rendere)
        {
            var ms = rendere.materials;
            for (int i = 0; i < ms.Length; i++)
            {
                materials.Add(ms[i]);
            }
            return ms;
            
        }
        
        public static void Add(Material m)
        {
            materials.Add(m);
        }

        public static Material CreateMaterial(Material source)
        {
            var m = new Material(source);
            materials.Add(m);
            return m;
        }
        

        public static void Destory()
        {
            foreach (var item in materials)
            {
                // The Unity null check skips materials that were already destroyed elsewhere.
                if(item)UnityEngine.Object.DestroyImmediate(item);
            }            
            materials.Clear();
        }
        
    }
}
