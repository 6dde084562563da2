/*
 * Turns drags on a UI element into camera rotation: each drag step's movement in the element's
 * local space, scaled by sensitive, becomes yaw and pitch sent to the scene's camera controller. A
 * press begins on the first drag event and ends on pointer up, on disable, or when the point
 * conversion fails.
 */
using pure.ui;
using UnityEngine;
using UnityEngine.EventSystems;

namespace game.ui {
    public abstract class CameraRotateJoystick_Dll : UIBehaviour,
        IPointerDownHandler,
        IPointerUpHandler,
        IDragHandler,
        IUIElement {
        public Vector2 sensitive = new Vector2(1, 1);
        cam.ICameraControl _cam;
        bool _press = false;
        RectTransform _rectTransform;
        Camera _canvasCamera;
        bool _cameraInited = false;
        Vector2 _currentPosition;
        Vector2 _prevpos;
        /// <summary>
        /// Looks up the parent canvas camera once, on the first drag.
        /// </summary>
        void ensure_camera()
        {
            if (!_cameraInited) {
                _cameraInited = true;
                var parentCanvas = GetComponentInParent<Canvas>();
                _canvasCamera = parentCanvas.worldCamera;
            }
        }
        protected override void OnEnable()
        {
            _press = false;
            _rectTransform = GetComponent<RectTransform>();
        }
        protected override void OnDisable()
        {
            _press = false;
        }
        void IPointerDownHandler.OnPointerDown(PointerEventData evt)
        {
        }
        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            _press = false;
        }
        void IDragHandler.OnDrag(PointerEventData evt)
        {
            ensure_camera();
            Vector2 local; 

            // When the point cannot be mapped into the rect, the press ends so the next valid drag
            // starts a new baseline.
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, evt.position, _canvasCamera, out local)) {
                _press = false;
                return;
            }
            // The first drag sample only records a baseline, so the camera does not jump.
            if (!_press) {
                _press = true;
                _prevpos = local;
            }
            // The controller is fetched on every drag; with none present, the drag only tracks the
            // press.
            this._cam = game.manager.SceneCenter.camCtrl;
            if(_cam != null) {
                // x feeds yaw and y feeds pitch: a move of (10, -4) with sensitive (2, 1) gives
                // yaw 20 and pitch -4.
                var dt = local - _prevpos;
                if (dt != Vector2.zero) {
                    _prevpos = local;
                    var co = new cam.CameraOrbit() { deltaYaw = dt.x * sensitive.x, deltaPitch = dt.y * sensitive.y };
                    _cam.Rotate(co);
                }
            }
        }

        string IUIElement.name => base.name;
        Transform IUIElement.transform => base.transform;
    }
}
