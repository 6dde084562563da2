/*
 * Portrait control for a 3D prefab rendered through a PortraitSpace3D. Setting the prefab flags
 * Prefab, while the click and drag flags flag Data. Draw first applies the raycast flag, then the
 * prefab. Pointer down records the pointer and the current yaw of the space's world transform, and
 * dragging turns that yaw horizontally. A left click raises clickEvent when clicking is enabled.
 * The space is disposed on disable and on destroy.
 */
using game.ai.entity;
using pure.ui;
using pure.utils.events;
using pure.utils.memory;
using UnityEngine.EventSystems;
using pure.utils.task;
using UnityEngine;
using UnityEngine.UI;

namespace game.ui
{
    public abstract partial class UIPortrait_Dll : UICore, IPointerDownHandler, IDragHandler, IPointerClickHandler
    {
        [SerializeField]private GameObject _prefab3D;

        public CameraClearFlags clearFlag = CameraClearFlags.Depth;
        
        [Range(0.1f,2f)]
        public float dragSpeed = 1f;
        public UIPortrait_Dll.Source portraitSource = UIPortrait_Dll.Source.Portrait;
        public UIPortrait_Dll.Mode renderMode = UIPortrait_Dll.Mode.Scale;

        /// <summary>
        /// Public reference that can be set from outside.
        /// </summary>
        public UISpaceManager_Dll spaceManager;
        
        public GameObject prefab3D
        {
            get => _prefab3D;
            set
            {
                if (_prefab3D != value)
                {
                    _prefab3D = value;
                    Invalidate(InvalidateType.Prefab);
                }
            }
        }

        private readonly SimpleEvent _clickEvent = new SimpleEvent();

        public SimpleEvent clickEvent => _clickEvent;
        
        [SerializeField] private bool _dragable;
        public bool dragable
        {
            get => _dragable;
            set
            {
                if (_dragable != value)
                {
                    _dragable = value;
                    Invalidate(InvalidateType.Data);
                }
            }
        }
        
        [SerializeField] private bool _clickable;
        public bool clickable
        {
            get => _clickable;
            set
            {
                if (_clickable != value)
                {
                    _clickable = value;
                    Invalidate(InvalidateType.Data);
                }
            }
        }

        /// <summary>
        /// A Style pass also flags Prefab and Data, and Data runs before Prefab.
        /// </summary>
        protected override void Draw()
        {
            if (IsInvalidate(InvalidateType.Style))
            {
                DrawStyle();
                Invalidate(InvalidateType.Prefab,false);
                Invalidate(InvalidateType.Data,false);
            }

            if (IsInvalidate(InvalidateType.Data))
            {
               DrawData(); 
            }
           
            if (IsInvalidate(InvalidateType.Prefab))
            {      
                DrawPrefab();
            }
        }

        private void DrawData()
        {
            Graphic graphic = GetComponent<Graphic>();
            if (graphic != null)
            {
                // The Graphic only takes raycasts while clicking or dragging is on; otherwise it
                // receives no pointer events.
                graphic.raycastTarget = _clickable || _dragable;
            }
        }

        protected override void ClearChildren()
        {
            
        }

        private void DestroySpace()
        {
            if (_space != null)
            {
                _space.Dispose();
                _space = null;
            }
        }

        protected override void OnDisable()
        {
            // Runs on every disable, so the space must be built again after re-enabling.
            DestroySpace();
            
            base.OnDisable();
        }

        protected override void OnDestroy()
        {
            DestroySpace();
            
            base.OnDestroy();
        }

       
        private PortraitSpace3D _space;
        private Vector2 _startDrag;
        private float _orientation;
        public LifeMode lifeMode;

        public void OnPointerDown(PointerEventData evt)
        {
            // Saves the drag start position and the yaw at that moment; OnDrag measures from
            // these.
            _startDrag = evt.position;
            _orientation = _space.world.eulerAngles.y;
        }

        public void OnDrag(PointerEventData evt)
        {
            if (!_dragable) return;
            // Example: dragSpeed 1, start x 500, current x 440 gives offset 60; with start yaw 30
            // the yaw becomes 90. Dragging right gives a negative offset. % 360 keeps the sign, so
            // results stay between -360 and 360.
            float offset = (_startDrag.x - evt.position.x) * dragSpeed;
            float a = (offset + _orientation) % 360f;
            _space.world.localEulerAngles = new Vector3(0, a, 0);
        }

        public void OnPointerClick(PointerEventData evt)
        {
            // Only left-button clicks count.
            if (_clickable && evt.button == PointerEventData.InputButton.Left)
            {
                clickEvent.Invoke();
            }
        }
    

        public enum Mode
        {
            Cut,
            Scale,
            CutAndScale
        }

        public enum Source
        {
            Self,
            Portrait
        }
    }
}
