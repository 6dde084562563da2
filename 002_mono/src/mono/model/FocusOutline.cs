/*
 * Asks a PostOutlineManager on the main camera to outline this model while it is focused or
 * selected, depending on the mode flags. The manager property finds that component or adds it
 * disabled, and Draw does nothing while no main camera exists. On each change of state, set_focus
 * either gathers the model's renderers that have sub-meshes and starts rendering with the chosen
 * colour and width, or stops rendering. OnDisable also stops rendering for this object.
 */
using System.Collections.Generic;
using game.ai.entity;
using game.manager;
using game.mono.screen;
using UnityEngine;

namespace mono.model
{
    /// <summary>
    /// 为了便于区别,有些透明机关能被攻击的时候会有描边效果
    /// </summary>
    public class FocusOutline : MonoBehaviour, IRendererModifier
    {
        public EntitySelectMode mode = EntitySelectMode.Focus;
        public Color color = Color.red;
        [Range(0, 1)]
        public float width = 0.08f;
        public float sampleScale = 1;

        [System.NonSerialized] private bool _focus;

        private PostOutlineManager _manager;

        void IRendererModifier.SetEntity(IModelEntity entity) { }

        /// <summary>
        /// Found lazily and cached; it returns null while SceneCenter has no main camera, and then
        /// retries on every later access.
        /// </summary>
        private PostOutlineManager manager
        {
            get
            {
                if (!_manager)
                {
                    var cam = SceneCenter.mainCamera;
                    if (!cam)
                        return null;

                    _manager = cam.GetComponent<PostOutlineManager>();
                    if (!_manager)
                    {
                        _manager = cam.gameObject.AddComponent<PostOutlineManager>();
                        // A newly added manager starts disabled; this object only passes it
                        // settings and calls StartRender or StopRender.
                        _manager.enabled = false;
                    }
                }

                return _manager;
            }
        }

        protected void OnEnable()
        {

        }

        protected void OnDisable()
        {
            // This reads the cached field rather than the property, so disabling never looks up
            // the camera or adds a manager.
            if (_manager)
                _manager.StopRender(gameObject);
        }

        /// <summary>
        /// Returns the number of sub-meshes, or 0 for a missing or disabled renderer, a missing
        /// mesh, or any renderer that is neither skinned nor a mesh renderer.
        /// </summary>
        static int get_submesh(Renderer r)
        {
            if (!r || !r.enabled)
                return 0;

            if (r is SkinnedMeshRenderer skin)
            {
                if (!skin.sharedMesh)
                    return 0;

                return skin.sharedMesh.subMeshCount;
            }
            else if (r is MeshRenderer)
            {
                var filter = r.GetComponent<MeshFilter>();
                if (!filter || !filter.sharedMesh)
                    return 0;

                return filter.sharedMesh.subMeshCount;
            }

            return 0;
        }

        /// <summary>
        /// A single list is reused: it is cleared on every change of state before being filled
        /// again.
        /// </summary>
        readonly List<OutlineIdentifier> _outlines = new List<OutlineIdentifier>();

        private void set_focus(bool val, IModelRenderer rc)
        {
            if (_focus == val)
                return;

            _focus = val;

            _outlines.Clear();

            if (_focus)
            {
                foreach (var renderer in rc.model.GetComponentsInChildren<Renderer>())
                {
                    var submesh = get_submesh(renderer);
                    if (submesh != 0)
                        _outlines.Add(new OutlineIdentifier {renderer = renderer, submesh = submesh});
                }

                // With no outlinable renderers, _focus is still true, so nothing is retried until
                // focus first drops.
                if (_outlines.Count == 0)
                    return;

                // _manager is set at this point, because Draw went through the manager property
                // before calling set_focus.
                _manager.outlineColor = color;
                _manager.outlineWidth = width;
                _manager.StartRender(gameObject, _outlines);
            }
            else
            {
                _manager.StopRender(gameObject);
            }
        }

        void IRendererModifier.Draw(RendererCore render, bool focus, bool s)
        {
            // Without a main camera the call returns before set_focus, so the focus state stays as
            // it was.
            if (!manager)
                return;

            bool val = false;

            if ((mode & EntitySelectMode.Focus) != 0)
                val |= focus;

            if ((mode & EntitySelectMode.Select) != 0)
                val |= s;

            set_focus(val, render);
        }
    }
}
