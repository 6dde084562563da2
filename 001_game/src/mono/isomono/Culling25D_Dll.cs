/*
 * Swaps the renderer of a 2.5D blocking object to a per-object material copy whose shader depends
 * on the main camera. Awake collects the required components, assigns the serialized mesh and
 * remembers the renderer's original shared material. If no shader is set, it loads a default one
 * by path. A coroutine then waits for the main camera and picks that shader only when the camera's
 * IsoRenderQueue_Dll reports raw-texture rendering, otherwise the original shader. It runs again
 * on every quality level change. OnDestroy unsubscribes and destroys the mesh and the copy.
 */
using UnityEngine;
using game.scene;
using pure.utils.debug;

namespace game.mono.isomono
{
    /// <summary> (伪)3D物体遮挡剔除，
    /// <para>某个墙面之后出现的物体会遮挡玩家，此组件根据角色相对物体的位置计算前后关系
    /// </para>
    /// </summary>
    [RequireComponent(typeof(area.EventArea_Dll))]
    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(MeshRenderer))]
    public abstract class Culling25D_Dll : MonoBehaviour
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public Axis axis = Axis.Vertical;
        public int startIndex = 0;
        public float offY = 4;

        [SerializeField] private Mesh _mesh;
        [SerializeField] private Shader _shader;

        private area.EventArea_Dll _area;
        private MeshFilter _filter;
        private MeshRenderer _renderer;

        private Material _sourceMat;
        private Material _currentMat;

        protected void Awake()
        {
            init();
            StartCoroutine(replace_shader());
            // Removing the handler before adding it keeps it subscribed at most once.
            SceneManager.onQualityLevelChange -= on_quality_change;
            SceneManager.onQualityLevelChange += on_quality_change;
        }

        private void on_quality_change(int lv)
        {
            StartCoroutine(replace_shader());
        }

        private void init()
        {
            if (!_area)
            {
                _area = GetComponent<area.EventArea_Dll>();
            }

            if (!_filter)
            {
                _filter = GetComponent<MeshFilter>();
                // The mesh and the source material are captured only when the component is first
                // fetched.
                _filter.sharedMesh = _mesh;
            }

            if (!_renderer)
            {
                _renderer = GetComponent<MeshRenderer>();
                _sourceMat = _renderer.sharedMaterial;
            }

            if (!_shader)
            {
                _shader = Shader.Find(@"Pure/Isometric/IsoCullBlock");
            }
        }

        private System.Collections.IEnumerator replace_shader()
        {
            // Outside play mode the coroutine does nothing.
            if (Application.isPlaying)
            {
                // Polls once per frame until the main camera exists.
                while (!game.manager.SceneCenter.mainCamera)
                {
                    yield return null;
                }

                var irq = game.manager.SceneCenter.mainCamera.GetComponent<isometric.IsoRenderQueue_Dll>();
                var shader = irq && irq.rawTextureRendering ? _shader : _sourceMat.shader;
                // One copy is made and then reused, so a quality change only swaps its shader.
                if (!_currentMat)
                {
                    _currentMat = new Material(_sourceMat)
                    {
                        name = @"__CULL_REPLACE_MATERIAL__",
                        hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild
                    };
                }

                _currentMat.shader = shader;
                // The source's render queue is set again after the shader swap, so the copy stays
                // in the original queue.
                _currentMat.renderQueue = _sourceMat.renderQueue;
                _renderer.material = _currentMat;
            }
        }

        protected void OnDestroy()
        {
            SceneManager.onQualityLevelChange -= on_quality_change;
            if (_mesh)
            {
                DestroyImmediate(_mesh);
            }

            if (_currentMat)
            {
                DestroyImmediate(_currentMat);
            }
        }
    }
}
