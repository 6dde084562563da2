/*
 * Turns pointer input into movement commands for the scene's follow target. A press jumps the
 * controller to the touch point, clamped to maxLocateRange around its rest center, and picks up
 * that entity's io. Each drag clamps the stick to maxDragRange, turns the arrow, can pull the
 * background along and stores a ground-plane direction. While a drag is active, Tick sends a held
 * Move operation built from that direction; after release it sends one empty Move and drops the
 * io. Disabling releases and sends the stop at once.
 */
using pure.lua;
using game.mediator;
using game.manager;
using pure.utils.mathTools;
using pure.ui;
using UnityEngine;
using UnityEngine.EventSystems;
using game.physic;
using UnityEngine.Serialization;
using pure.ticker;
using pure.utils.debug;
using pure.utils.input;
using pure.utils.memory;

namespace game.ui
{
    public abstract class FlexJoystick_Dll : UIBehaviour, 
        IPointerDownHandler, 
        IPointerUpHandler, IDragHandler,
        IUIElement,
        IJoystick,
        ITicker
    {
        [SerializeField] private GameObject _controller;
        [SerializeField] private GameObject _background;
        [SerializeField] private GameObject _arrow;
        [SerializeField] private GameObject _stick;
        /// <summary>
        /// When true, update_background drags the background so the stick stays within half the
        /// controller's width of its center; release puts it back at zero.
        /// </summary>
        public bool backgroundFlexible;
        /// <summary>
        /// Degrees added to the stick's atan2 angle; a stick straight up gives 90, so with -90 the
        /// arrow's rotation is 0.
        /// </summary>
        [Range(-180, 180)]
        public float arrowAngle;

        /// <summary>
        /// Caps how far a press may move the controller's center from its rest center; maxDragRange
        /// caps the stick's offset during a drag.
        /// </summary>
        public float maxLocateRange = 300;
        public float maxDragRange = 280;

        /// <summary>
        /// Each pair is an idle and a drag alpha: idle values apply in Awake and on release, drag
        /// values on press, and 0 deactivates the object.
        /// </summary>
        [Range(0, 1)] 
        public float arrowAlpha = 0.1f;
        [Range(0, 1)] 
        public float arrowDragAlpha = 1f;

        [Range(0, 1)] 
        public float backgroundAlpha = 0.1f;
        [Range(0, 1)] 
        public float backgroundDragAlpha = 1f;

        [Range(0, 1)] 
        public float stickAlpha = 1f;
        [Range(0, 1)] 
        public float stickDragAlpha = 1.0f;

        private RectTransform _ctrlRt;
        private RectTransform _arrowTransform;
        private RectTransform _stickTransform;
        private RectTransform _backgroundTransform;

        private Vector2 _originalPosition;
        private Vector2 _pressPosition;
        /// <summary>
        /// Half of the controller's sizeDelta: added to its anchored position to get the point
        /// treated as its center, and its x is the background's follow radius.
        /// </summary>
        private Vector2 _controlSize;
        private RectTransform _rectTransform;

        /// <summary>
        /// Set only in OnDrag, so a press with no drag sends no Move; cleared on release.
        /// </summary>
        private bool _pressing;
        /// <summary>
        /// A stop is pending: the next Tick or the next press sends it through notify_stop.
        /// </summary>
        private bool _releasing;

        private Vector3 _dir;
        /// <summary>
        /// Background center in controller space, reset to zero on each press; the arrow sits here
        /// and the direction is measured from it.
        /// </summary>
        private Vector2 _center;
        /// <summary>
        /// Taken from the follow target on press; this joystick stays in its heap until
        /// remove_from_io.
        /// </summary>
        private game.ai.entity.IAuxIO _io;
        private Camera _canvasCamera;
        private bool _cameraInited;

        protected override void Awake()
        {
            base.Awake();

            _ctrlRt = _controller.GetComponent<RectTransform>();
            _originalPosition = _ctrlRt.anchoredPosition;
            _controlSize = _ctrlRt.sizeDelta * 0.5f;
            _rectTransform = GetComponent<RectTransform>();

            _arrowTransform = _arrow ? _arrow.GetComponent<RectTransform>() : null;
            _stickTransform = _stick ? _stick.GetComponent<RectTransform>() : null;
            _backgroundTransform = _background ? _background.GetComponent<RectTransform>() : null;

            set_alpha(_background, backgroundAlpha);
            set_alpha(_arrow, arrowAlpha);
            set_alpha(_stick, stickAlpha);
        }

        protected override void OnEnable()
        {
            // Makes ensure_camera look up the parent canvas's camera again on the first press or
            // drag after re-enabling.
            _cameraInited = false;
            base.OnEnable();
        }

        private static game.ai.entity.IAuxIO get_io()
        {
            var e = SceneCenter.followTarget as game.ai.entity.IModelEntity;
            return e == null ? null : e.io;
        }

        void IPointerDownHandler.OnPointerDown(PointerEventData evt)
        {
            if (evt.button == PointerEventData.InputButton.Right) return;
            ensure_camera();
            Vector2 localPos;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, evt.position, _canvasCamera, out localPos))
            {
                // A stop still pending from an earlier release is sent now, before _io is
                // replaced, so the old io drops this joystick first.
                if (_releasing) notify_stop();
                _io = get_io();
                _io?.heap.Add(this);
                _pressPosition = localPos;
                // E.g. rest at (0,0) with half size (150,150) gives center (150,150); a press at
                // (650,150) is 500 away, beyond 300, so it is pulled to (450,150) and the
                // controller anchored at (300,0).
                var controlCenter = _originalPosition + _controlSize;
                var deltaPos = _pressPosition - controlCenter;
                if (deltaPos.magnitude > maxLocateRange)
                {
                    _pressPosition = controlCenter + deltaPos.normalized * maxLocateRange;
                }
                if (_ctrlRt) _ctrlRt.anchoredPosition = _pressPosition - _controlSize;
                _center = Vector2.zero;
                if (_arrowTransform) _arrowTransform.anchoredPosition = _center;

                //点击时不透明，增加
                set_alpha(_background, backgroundDragAlpha);
                set_alpha(_arrow, arrowDragAlpha);
                set_alpha(_stick, stickDragAlpha);
            }
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData evt)
        {
            if (evt.button != PointerEventData.InputButton.Right)
            {
                release();
            }
        }

        private void release()
        {
            //增加透明度
            set_alpha(_background, backgroundAlpha);
            set_alpha(_arrow, arrowAlpha);
            set_alpha(_stick, stickAlpha);

            if (_ctrlRt) _ctrlRt.anchoredPosition = _originalPosition;
            if (_stickTransform) _stickTransform.anchoredPosition = Vector2.zero;
            if (_backgroundTransform) _backgroundTransform.anchoredPosition = Vector2.zero;

            _pressing = false;
            _releasing = true;
        }

        private static void set_alpha(GameObject go, float alpha)
        {
            if (!go) return;
            // Zero or less hides the object instead of making it transparent; CanvasGroup and
            // IImage alpha are both set when present.
            if (alpha <= 0)
            {
                GameObjectUtils.SetActive(go, false);
                return;
            }
            GameObjectUtils.SetActive(go, true);
            var cv = go.GetComponent<CanvasGroup>();
            if (cv) cv.alpha = alpha;
            var i = go.GetComponent<IImage>();
            if (i != null)
            {
                var c = i.color;
                c.a = alpha;
                i.color = c;
            }
        }

        private void update_stick(ref Vector2 stickPos)
        {
            if (_stickTransform)
            {
                // E.g. with maxDragRange 280, (0,400) becomes (0,280); because stickPos is passed
                // by ref, the arrow, background and direction all use the clamped value.
                if(stickPos.magnitude > maxDragRange)
                {
                    //Magnitude: 向量的长度
                    //normalized: 定义向量的方向
                    stickPos = stickPos.normalized * maxDragRange;
                }
                _stickTransform.anchoredPosition = stickPos;
            }
        }

        private void update_background(Vector2 stickPos)
        {
            if (backgroundFlexible)
            {
                if (_backgroundTransform)
                {
                    var diff = stickPos - _center;
                    var dist = _controlSize[0]; // background should be a square.
                    // Squared lengths avoid a square root. With radius 150, center (0,0) and stick
                    // (200,0), diff is cut to (150,0) and the center moves to (50,0), keeping the
                    // stick on the rim.
                    if (diff.sqrMagnitude > dist.Sqr())
                    {
                        diff = diff.normalized * dist;
                        _center = stickPos - diff;
                        _backgroundTransform.anchoredPosition = _center;
                    }
                }
            }
        }

        private void update_arrow(Vector2 position)
        {
            if (_arrowTransform)
            {
                var angle = Mathf.Atan2(position.y, position.x) * Mathf.Rad2Deg;
                _arrowTransform.localEulerAngles = Vector3.forward * (angle + arrowAngle);
                _arrowTransform.anchoredPosition = _center;
            }
        }

        private void update_direction(Vector2 position)
        {
            var diff = position - _center;
            // Screen x maps to world x and screen y to world z, unnormalized: a stick at (100,50)
            // from the center gives (100,0,50).
            _dir = new Vector3(diff.x, 0, diff.y);
        }

        void IDragHandler.OnDrag(PointerEventData evt)
        {
            if (!_controller)
            {
                GlobalLogger.Error("controller lost");
                return;
            }
            if (evt.button != PointerEventData.InputButton.Right)
            {
                ensure_camera();
                _pressing = true;
                Vector2 position;
                // The pointer is read in the controller's own space and shifted by the half size,
                // the same offset used when the controller was placed at the press.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(_ctrlRt,
                    evt.position, _canvasCamera, out position);
                position -= _controlSize;

                update_stick(ref position);
                update_arrow(position);
                update_background(position);
                update_direction(position);
            }
        }

        void ITicker.Tick(double now)
        {
            // The camera operator turns the stored direction, with the io's camera position and
            // rotation, into a world point for a held Move.
            if (_pressing && _io != null)
            {
                var e = _io.entity;
                var args = new game.cam.CameraCalcArgs {
                    camPos = _io.cameraPosition,
                    camRotate = _io.cameraRotate,
                    offset = _dir
                };
                var vo = new game.ai.entity.OperationVO {
                    world = _io.cameraOperator.CalcPosition(e, args),
                    io = IOAction.Hold,
                    opcode = game.ai.entity.OperationCode.Move,
                    opsource = game.ai.entity.OperationSource.UI
                };
                e.operation.Set(game.ai.entity.OperationCode.Move, vo);
            }
            if (_releasing)
            {
                notify_stop();
            }
        }

        private void notify_stop()
        {
            // Reads the follow target again instead of using _io, and leaves every other operation
            // field at its default.
            var e = SceneCenter.followTarget as game.ai.entity.IModelEntity;
            e?.operation.Set(game.ai.entity.OperationCode.Move, new game.ai.entity.OperationVO {
                opsource = game.ai.entity.OperationSource.UI,
                opcode = game.ai.entity.OperationCode.Move,
            });
            _releasing = false;
            remove_from_io();
        }

        private void remove_from_io()
        {
            _io?.heap.Remove(this);
            _io = null;
        }

        private void ensure_camera()
        {
            if (!_cameraInited)
            {
                _cameraInited = true;
                var canvas = GetComponentInParent<Canvas>();
                _canvasCamera = canvas.worldCamera;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // release marks a stop pending and notify_stop sends it straight away instead of
            // waiting for a Tick; the last call then finds _io already null.
            release();
            notify_stop();
            remove_from_io();
        }
    }
}
