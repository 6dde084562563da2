/*
 * Adds extra cameras beside a canvas and, after the canvas camera renders, has each registered
 * PortraitSpace3D draw through a dedicated render camera, then redraws UI through a camera meant
 * to sit above it. Init runs on both Start and OnEnable: it finds the canvas, caches its camera
 * and that camera's pixel size, and creates the alternative-space root with its cameras only when
 * they are not already present. OnPostRender is only called by Unity when this component sits on a
 * camera's GameObject.
 */
using System.Collections.Generic;
using pure.ui;
using pure.utils.debug;
using UnityEngine;
using UnityEngine.UI;

namespace game.ui
{
    public abstract class UISpaceManager_Dll : MonoBehaviour
    {
        public Canvas targetCanvas;

        internal void Start()
        {
            Init();
        }

        internal void OnEnable()
        {
            Init();
        }

        private void Init()
        {
            // Falls back to a Canvas on the same object; with none, an error is logged and no
            // cameras are created.
            if (!targetCanvas)
            {
                targetCanvas = GetComponent<Canvas>();
            }

            if (!targetCanvas)
            {
                GlobalLogger.Error("no target canvas found");
                return;
            }

            _canvasCamera = targetCanvas.worldCamera;

            // The pixel viewport is captured only at Start or OnEnable and passed to every space
            // on each render.
            _pixelViewport = new Vector2(_canvasCamera.pixelWidth, _canvasCamera.pixelHeight);

            if (!_alternativeSpace)
            {
                _alternativeSpace = new GameObject("Alternative space").transform;

                var g = new GameObject("Alternative camera");
                g.transform.SetParent(_alternativeSpace, worldPositionStays: true);
                _renderCamera = g.AddComponent<Camera>();
                // Depth one above the canvas camera and depth-only clearing let it draw over what
                // the canvas camera produced; it sees only layer 23.
                _renderCamera.depth = _canvasCamera.depth + 1;
                _renderCamera.cullingMask = 1 << 23;
                _renderCamera.clearFlags = CameraClearFlags.Depth;
            }

            if (!_aboveCamera)
            {
                var g = new GameObject("Above UI Camera");
                _aboveCamera = g.AddComponent<Camera>();
                // Sees only layer 24 and, like the render camera, is parented under the
                // alternative-space root.
                _aboveCamera.cullingMask = 1 << 24;
                _aboveCamera.clearFlags = CameraClearFlags.Depth;
                g.transform.SetParent(_alternativeSpace, worldPositionStays: true);
            }
        }

        public void Add(PortraitSpace3D space)
        {
            // Duplicates are ignored, so a space is rendered at most once per frame.
            if (!_spaceList.Contains(space))
            {
                _spaceList.Add(space);
            }
        }

        public void Remove(PortraitSpace3D space)
        {
            if (_spaceList.Contains(space))
            {
                _spaceList.Remove(space);
            }
        }


        [SerializeField] private Transform _alternativeSpace;
        [SerializeField] private Camera _canvasCamera;

        [SerializeField] private Camera _renderCamera;

        //actually this camera actually draw nothilng, only make those pending-render ui on top
        [SerializeField] private Camera _aboveCamera;

        private Vector2 _pixelViewport;
        private List<PortraitSpace3D> _spaceList = new List<PortraitSpace3D>();
        public Transform world => _alternativeSpace;

        protected void OnPreRender()
        {
        }

        protected void OnPostRender()
        {
            var spaceCount = _spaceList.Count;
            for (int i = 0, imax = spaceCount; i < imax; i++)
            {
                _spaceList[i].DoRender(_renderCamera, _canvasCamera, _pixelViewport);
            }

            // The canvas is pointed at the above camera only for the duration of its render and
            // then switched back.
            if (spaceCount > 0)
            {
                targetCanvas.worldCamera = _aboveCamera;
                _aboveCamera.Render();
                targetCanvas.worldCamera = _canvasCamera;
            }
        }
    }
}
