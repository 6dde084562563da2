/*
 * Turns a drag on a skill button into aimed skill operations for the entity that get_io returns. A
 * press inside the button's rect registers the component in that IO's heap, marks the entity as
 * locating and shows the stick, and each drag stores a local offset clamped to pixelPerUnit. The
 * pointer callbacks only set _begin, _press, _end and _location. Tick reads them in the order
 * begin, locate, end, and sends Fire, Locate and LocateEnd operations through fire_mode. The end
 * step also removes the component from the heap and clears the locating flag.
 */
using game.ai.entity;
using game.manager;
using game.physic;
using JetBrains.Annotations;
using pure.ticker;
using pure.ui;
using pure.utils.events;
using pure.utils.input;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.EventSystems;

namespace game.ui
{
    public abstract class
            SkillTriggerJoystick_Dll : SkillTriggerBase
            , IValueField<float>
            , IJoystick
            , ITicker
    {
        //--------------------------------------------------
        [SerializeField] GameObject _stick;//摇杆

        /// <summary>
        /// Also the clamp radius for drags, so a full deflection has magnitude pixelPerUnit and
        /// maps to pixelPerUnit * _perUnit world units, which is exactly the value passed to
        /// SetValue.
        /// </summary>
        public float pixelPerUnit = 100f;//每像素单位长度

        /// <summary>
        /// Compared with the offset magnitude on release; a smaller drag with a HostFocus target
        /// counts as a tap and aims at that target.
        /// </summary>
        public float threshold = 5f;//锁定阈值

        /// <summary>
        /// World units per unit of stick offset; stays 0.01 until SetValue runs.
        /// </summary>
        private float _perUnit = 0.01f;//每单位长度

        private RectTransform _stickTransform;
        private RectTransform _rectTransform;

        private IAuxIO _io;
        private Camera _canvasCamera;
        private bool _cameraInited;

        //--------------------
        private float _maxDistance;

        /// <summary>
        /// Example: with pixelPerUnit 100, SetValue(8) gives _perUnit 0.08, so a stick pushed fully
        /// out (offset 100) aims 8 units from the entity.
        /// </summary>
        void IValueField<float>.SetValue(float val)
        {
            //传过的是像素点距离
            _maxDistance = val;
            _perUnit = val / pixelPerUnit;
        }

        float IValueField<float>.GetValue()
        {
            return _maxDistance;
        }

        //--------------------

        private Vector2 _location;
        private bool _press;
        private bool _end; //最后一帧数据
        private bool _begin;//最开始为真
        protected override void Awake()
        {
            base.Awake();
            _rectTransform = GetComponent<RectTransform>();
            _stickTransform = _stick ? _stick.GetComponent<RectTransform>() : null;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Reset on each enable so the canvas camera is looked up again on the next pointer
            // event.
            _cameraInited = false;
            //初始化设置
            set_active(_stick, false);
            _press = false;
        }

        //========================
        protected internal override void OnPointerDown(PointerEventData evt)
        {
            // An unavailable skill ignores the press: nothing is registered and no Fire is
            // produced.
            if (!available)
                return;

            ensure_camera();
            Vector2 local;
            // The press only counts when the screen point maps onto the rect's plane; the local
            // point itself is discarded.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, evt.position, _canvasCamera
                    , out local))
            {
                _io = get_io();
                //开启
                _io?.heap.Add(this);
                
                if (_io != null)
                {
                    //正在定位
                    _io.entity.attackCollection.uilocating = true;
                }

                set_active(_stick, true);
                _press = true;
                _begin = true;
                _end = false;
                // A zero offset normalizes to zero, so the first Fire aims at the entity's own
                // position unless a drag arrives before the tick.
                _location = Vector2.zero;
            }
        }

        protected internal override void OnPointerUp(PointerEventData eventData)
        {
            //隐藏摇杆
            set_active(_stick, false);
            if (_stickTransform)
                _stickTransform.anchoredPosition = Vector2.zero;
            //停止绘制一帧，最后数据
            _press = false;
            // _location is kept, so the LocateEnd sent on the next tick uses the last drag offset.
            _end = true;
        }

        /// <summary>
        /// Rotates the offset by the negated camera yaw onto the XZ plane and scales its length by
        /// _perUnit. Example: yaw 90 degrees gives angle -pi/2, and offset (0, 1) becomes (1, 0,
        /// 0), so pushing up aims along the camera's facing. Always returns true.
        /// </summary>
        bool transfer_corrds(IMovable en, Vector2 position, out Vector3 world)
        {
            var location = position;
            var cameraQu = (SceneCenter.mainCamera ?? Camera.main).transform.rotation;
            var angle = -cameraQu.eulerAngles.y * Mathf.Deg2Rad;//计算Y旋转角度
            var distance = location.magnitude * _perUnit;//摇杆距离摇杆中心距离*比例得到屏幕比例
            var normalized = location.normalized;
            var proj = new Vector3(normalized.x * Mathf.Cos(angle) - normalized.y * Mathf.Sin(angle), 0
                , normalized.x * Mathf.Sin(angle) + normalized.y * Mathf.Cos(angle));
            world = en.position + proj.normalized * distance;
            return true;
        }

        static void set_active(GameObject go, bool val)
        {
            if (go)
            {
                GameObjectUtils.SetActive(go, val);
            }
        }

        protected internal override void OnDrag(PointerEventData eventData)
        {
            ensure_camera();
            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, eventData.position, _canvasCamera,
                out localPoint);
            localPoint = Vector2.ClampMagnitude(localPoint, pixelPerUnit);
            //摇杆位置校正
            if (_stickTransform)
                _stickTransform.anchoredPosition = localPoint;

            _location = localPoint;
        }

        private void ensure_camera()
        {
            if (!_cameraInited)
            {
                _cameraInited = true;
                Canvas canvas = GetComponentInParent<Canvas>();
                _canvasCamera = canvas.worldCamera;
            }
        }

        /// <summary>
        /// Disabling during a press unregisters the component and clears the locating flag that
        /// try_end would otherwise clear.
        /// </summary>
        protected override void OnDisable()
        {
            if (_io != null)
            {
                _io.heap.Remove(this);
                _io.entity.attackCollection.uilocating = false;
            }
        }

        /// <summary>
        /// A press and release that both land before one tick yield Fire and then LocateEnd in that
        /// tick, with no Locate.
        /// </summary>
        void ITicker.Tick(double now)
        {
            try_begin();
            try_locate();
            try_end();
        }

        void try_begin()
        {
            if (_begin)
            {
                _begin = false;
                fire_mode(OperationCode.Fire);
            }
        }

        void try_locate()
        {
            if (_press)
            {
                fire_mode(OperationCode.Locate);
            }
        }

        void try_end()
        {
            if (_end)
            {
                _end = false;
                
                fire_mode(OperationCode.LocateEnd);
                
                if (_io != null)
                {
                    _io.heap.Remove(this);
                    _io.entity.attackCollection.uilocating = false;
                }
            }
        }

        /// <summary>
        /// Does nothing until a press has stored an IO; each call stores a new OperationVO with the
        /// current slot under its own code.
        /// </summary>
        void fire_mode(OperationCode code)
        {
            var io = _io;
            if (io == null)
                return;

            IModelEntity entity = io.entity;

            var _hostFocus = entity.targets.Get(TargetType.HostFocus);
            
            //释放的时候判定是否手势范围
            Vector3 corrds;
            // Tap case: the aim snaps to the HostFocus target instead of the converted offset.
            if (code == OperationCode.LocateEnd && Vector3.Magnitude(_location) < threshold && _hostFocus != null)//移动范围小，当成点击处理
            {
                corrds = _hostFocus.position;
            } 
            else   if (!transfer_corrds(entity, _location, out corrds))
                return;
            
            var op = new OperationVO
            {
                opcode = code,
                io = IOAction.Click,
                world = corrds,
                slot = slot,
            };
            entity.operation.Set(code, op);
        }
    }
}
