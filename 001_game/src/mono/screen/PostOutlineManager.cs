/*
 * Outlines one target object inside the camera's forward pass instead of in OnRenderImage.
 * StartRender sets color and width on an outline material, records a command buffer drawing the
 * listed renderers' submeshes with it, and attaches the buffer at AfterForwardOpaque. A renderer
 * is drawn only when every one of its shared materials has OUTLINE_ON enabled. StopRender empties
 * the buffer, which stays attached but draws nothing, and disables the component.
 */
using pure.utils.material;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Rendering;
namespace game.mono.screen
{
    public class PostOutlineManager : PostFxBase
    {
        private static int s_color = Shader.PropertyToID("_OutlineColor");
        private static int s_width = Shader.PropertyToID("_OutlineWidth");

        private static PostOutlineManager s_instance;

        public Shader outlineShader;

        public Color outlineColor = Color.white;

        public float outlineWidth;

        private CommandBuffer _outlineCommand;

        private Material _outlineMaterial;

        private GameObject _target;

        private Camera _camera;

        private void ensure_enviorment()
        {
            if (!outlineShader)
            {
                outlineShader = Shader.Find("Pure/Skinnable/SimpleOutline");
            }
            if (!_outlineMaterial)
                _outlineMaterial = PostFxBase.GenerateMaterial(outlineShader);
            // The camera is fetched on each call so make_command has a camera to attach the buffer
            // to.
            _camera = GetComponent<Camera>();
        }

        private void make_material()
        {
            _outlineMaterial.SetColor(s_color, outlineColor);
            _outlineMaterial.SetFloat(s_width, outlineWidth);
        }

        public void StartRender(GameObject obj, IEnumerable<OutlineIdentifier> identifier)
        {
            // Repeating the current object is a no-op, so the recording is not rebuilt.
            if (!obj || obj == _target)
                return;
            _target = obj;
            ensure_enviorment();
            make_material();
            make_command(identifier);
        }

        public void StopRender(GameObject o)
        {
            // Only the current target can stop the outline.
            if (_target == o)
            {
                _target = null;
                if (_outlineCommand != null)
                {
                    _outlineCommand.Clear();
                }
                enabled = false;
            }
        }

        private void clear_commands()
        {
            if (_outlineCommand != null)
            {
                _outlineCommand.Release();
                _outlineCommand = null;
            }
        }

        private void clearup()
        {
            clear_commands();
            if (_outlineMaterial)
            {
                DestroyImmediate(_outlineMaterial);
                _outlineMaterial = null;
            }
            if (_outlineCommand != null)
            {
                _outlineCommand.Release();
                _outlineCommand = null;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            clearup();
        }

        /// <summary>
        /// One material without OUTLINE_ON rejects the whole renderer; a renderer with no materials
        /// passes.
        /// </summary>
        private static bool is_support(Renderer r)
        {
            if (!r)
                return false;
            var mss = r.sharedMaterials;
            foreach (var ms in mss)
            {
                if (ms.IsKeywordEnabled("OUTLINE_ON") == false)
                {
                    return false;
                }
            }
            return true;
        }

        private void make_command(IEnumerable<OutlineIdentifier> identifier)
        {
            if (_outlineCommand == null)
            {
                _outlineCommand = new CommandBuffer();
            }
            make_material();
            // Clearing first makes a new recording replace the old draws instead of adding to
            // them.
            _outlineCommand.Clear();
            foreach (var id in identifier)
            {
                for (int i = 0; i < id.submesh; i++)
                {
                    // The check is per renderer, so it gives the same answer for every submesh
                    // index.
                    if (is_support(id.renderer))
                        _outlineCommand.DrawRenderer(id.renderer, _outlineMaterial, i);
                }
            }
            // Attaches the buffer once, replacing any earlier attachment.
            _camera.RemoveCommandBuffer(CameraEvent.AfterForwardOpaque, _outlineCommand);
            _camera.AddCommandBuffer(CameraEvent.AfterForwardOpaque, _outlineCommand);
        }
    }
}
