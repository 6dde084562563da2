using UnityEngine;
using UnityEngine.SceneManagement;

namespace mono.materials
{
    [ExecuteInEditMode]
    public class ShaderBeh_SpecLightDir : MonoBehaviour
    {
        /// <summary>
        /// Runs in edit mode as well, so the direction is applied when the scene opens.
        /// </summary>
        private void Start()
        {
            FindAndResetObject();
        }

        public void FindAndResetObject()
        {
            var scene = gameObject.scene;
            var objarray = scene.GetRootGameObjects();
            // The light direction is the reverse of this object's forward axis.
            var lightDir = -transform.forward;
            foreach (var obj in objarray)
            {
                foreach (var mesh in obj.GetComponentsInChildren<Renderer>())
                {
                    //设置正确的材质
                    if(mesh.sharedMaterial != null && mesh.sharedMaterial.HasProperty("_SpecDir"))
                        mesh.sharedMaterial.SetVector("_SpecDir", lightDir);
                }
            }
        }
    }
}
