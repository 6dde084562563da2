/*
 * On Start, in edit mode as well, the reverse of this object's forward axis is pushed as _SpecDir
 * into the shared material of each renderer in its scene whose material has that property.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace mono.materials
{
    [ExecuteInEditMode]
    public class ShaderBeh_SpecLightDir : MonoBehaviour
    {
        private void Start()
        {
            FindAndResetObject();
        }

        public void FindAndResetObject()
        {
            var scene = gameObject.scene;
            var roots = scene.GetRootGameObjects();
            // A forward axis of (0,0,1) yields a direction of (0,0,-1).
            var lightDir = -transform.forward;
            foreach (var root in roots)
            {
                // GetComponentsInChildren without arguments skips inactive objects, so their
                // materials are left unchanged.
                foreach (var renderer in root.GetComponentsInChildren<Renderer>())
                {
                    //设置正确的材质
                    if(renderer.sharedMaterial != null && renderer.sharedMaterial.HasProperty("_SpecDir"))
                        renderer.sharedMaterial.SetVector("_SpecDir", lightDir);
                }
            }
        }
    }
}
