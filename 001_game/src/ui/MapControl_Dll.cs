/*
 * Shows a scrollable map for the camera control that SceneCenter currently exposes and converts
 * positions between world space and map pixels. Awake collects the child IMapControl parts, the
 * map image and an optional coordinator. Each gated Update then rebinds the control if it changed,
 * pushes the camera yaw to every child, ticks the children and centres the scroll view on the
 * follow target once. Children read their positions back through TryWorld2Map and TryMap2World,
 * and SetOffset shares the followed scroll offset with all of them.
 */
using System;
using game.cam;
using game.manager;
using game.mono.range;
using pure;
using pure.physic;
using pure.refactor;
using pure.ticker;
using pure.ui;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace game.ui
{
    public abstract class MapControl_Dll : UIBehaviour
    {
        /// <summary>
        /// ByFrame lets every Update through; BySecond waits tickInterval seconds of unscaled time
        /// between updates.
        /// </summary>
        public enum TickMode
        {
            ByFrame,
            BySecond,
        }

        public TickMode tick = TickMode.BySecond;
        public float tickInterval = 1f;
        /// <summary>
        /// Set from the control's coordinator scale for sizeType whenever a new control is bound.
        /// TryWorld2Map multiplies map pixels by it and TryMap2World divides by it.
        /// </summary>
        public float scale { get; private set; }

        [EnumFlag("类型")]
        public MapSize sizeType = MapSize.Small;

        public ImageShape shape;
        public ScrollRect_Dll scroll;

        private IMapControl[] _children;
        /// <summary>
        /// False means the scroll view should re-centre on the next update. Enabling, resizing and
        /// binding a new control all clear it.
        /// </summary>
        [NonSerialized]
        private bool _centralized;
        private ICameraControl _ctrl;
        [SerializeField, TypeLimite(typeof(UIBehaviour), new[] { typeof(IImage) })]
        private Component _image;

        /// <summary>
        /// When a child provides one, both conversion methods hand over to it completely and skip
        /// the built-in scale math.
        /// </summary>
        private IMapCoordinatorRetriever _coordinator;
        
        public Sprite GetSprite()
        {
            return _ctrl?.GetMap();
        }
        
        public float GetImageScale()
        {
            // Falls back to 1 while no control is bound.
            return _ctrl?.GetImageScale(sizeType) ?? 1;
        }

        protected override void Awake()
        {
            base.Awake();
            // Children are collected only once, so IMapControl components added later are never
            // ticked or offset.
            if (_children == null)
            {
                _children = GetComponentsInChildren<IMapControl>();
            }

            if (!_image)
            {
                _image = GetComponentInChildren<IImage>() as Component;
            }

            _coordinator = GetComponentInChildren<IMapCoordinatorRetriever>();
        }


        protected override void OnEnable()
        {
            base.OnEnable();
            // Binds right away so the map sprite is set before the first gated update.
            if (SceneCenter.camCtrl != null && SceneCenter.followTarget != null)
            {
                set_control(SceneCenter.camCtrl);
            }

            _centralized = false;
        }

        protected override void OnRectTransformDimensionsChange()
        {
            _centralized = false;
        }

        /// <summary>
        /// Worked example for BySecond with tickInterval 1: a call at time 10.3 passes and moves
        /// the gate to 11.3, so a call at 10.8 returns false.
        /// </summary>
        private bool next_move()
        {
            if (tick == TickMode.ByFrame) return true;
            var now = Time.unscaledTime;
            if (now < _tickTime) return false;
            _tickTime = now + tickInterval;
            return true;
        }

        protected void Update()
        {
            // set_control runs first so the scale and sprite match the current control before
            // children tick and centring converts positions.
            if (isActiveAndEnabled && SceneCenter.camCtrl != null && SceneCenter.followTarget != null && next_move())
            {
                set_control(SceneCenter.camCtrl);
                update_rotate();
                var now = SystemTime.GetTime();
                for (var i = 0; i < _children.Length; i++)
                {
                    _children[i].Tick(now);
                }

                auto_centeralize();
            }
        }

        private float _camRot;
        private float _tickTime;

        /// <summary>
        /// Children receive the negated yaw of the main camera, or 0 when there is no camera.
        /// Changes under 0.001 degrees are not pushed.
        /// </summary>
        private void update_rotate()
        {
            var mainCam = SceneCenter.mainCamera;
            var rot = mainCam
                ? -mainCam.transform.rotation.eulerAngles.y
                : 0;
            if (Mathf.Abs(rot - _camRot) < 0.001f) return;
            _camRot = rot;
            foreach (var mapControl in _children)
            {
                mapControl.cameraRotate = rot;
            }
        }

        private void set_control(ICameraControl c)
        {
            // The check is by reference, so a control that is already bound returns here. Only a
            // different control recomputes the scale, redraws the map and notifies the children.
            if (ReferenceEquals(_ctrl, c)) return;
            _ctrl = c;
            // ReSharper disable once RedundantCast
            scale = (float)_ctrl.GetCoordiatorScale(sizeType);
            draw_map();
            for (var i = 0; i < _children.Length; ++i)
            {
                _children[i].OnSceneChange();
            }

            _centralized = false;
            // Later rotation updates are compared against 0 from here on. Clearing _tickTime opens
            // the BySecond gate on the next call.
            _camRot = 0f;
            _tickTime = 0f;
        }

        private void auto_centeralize()
        {
            if (!scroll || _ctrl == null) return;
            var target = SceneCenter.followTarget;
            if (target == null || _centralized) return;
            // The flag is set before the conversion, so a failed conversion is not retried until
            // something clears the flag again.
            _centralized = true;
            if (!TryWorld2Map(target.position, out var center)) return;
            var rect = GetComponent<RectTransform>().rect;
            var viewSize = scroll.viewport.rect;
            // Centring example: content 1000x1000, viewport 200x200, target at map (500,300).
            // center becomes (400,200), the free range is (800,800), and the normalized position
            // is (0.5,0.25).
            center -= viewSize.size * 0.5f;
            // ReSharper disable once PossibleLossOfFraction
            var normalize = rect.size - viewSize.size;
            normalize.x = center.x / normalize.x;
            normalize.y = center.y / normalize.y;
            scroll.normalizedPosition = normalize;
        }

        private void draw_map()
        {
            if (_image && _ctrl != null)
            {
                var map = _ctrl.GetMap();
                ((IImage) _image).sprite = map;
            }
        }

        /// <summary>
        /// MapFollow calls this so that every child draws relative to the same scroll offset.
        /// </summary>
        internal void SetOffset(Vector2 off)
        {
            if (_children != null)
            {
                foreach (var control in _children)
                {
                    control.offset = off;
                }
            }
        }

        /// <summary>
        /// Returns false with a zero point while no control is bound. Otherwise the control's map
        /// pixels are scaled; for example, World2Map giving (120,80) with scale 0.5 yields (60,40).
        /// </summary>
        public bool TryWorld2Map(Vector3 world, out Vector2 screen)
        {
            if (_ctrl == null)
            {
                screen = Vector2.zero;
                return false;
            }

            if (_coordinator != null)
            {
                return _coordinator.TryWorldToScreen(_ctrl, world, out screen);
            }

            // 绘制到图片像素坐标
            screen = _ctrl.World2Map(world);
            // 图片像素缩放比例
            screen = screen * scale;
            return true;
        }

        public bool TryMap2World(Vector2 screen, out Vector3 world)
        {
            if (_ctrl == null)
            {
                world = Vector3.zero;
                return false;
            }

            if (_coordinator != null)
            {
                return _coordinator.TryScreenToWorld(_ctrl, screen, out world);
            }

            // Undoes the scale from TryWorld2Map before asking the control for the world point.
            screen = screen / scale;
            world = _ctrl.Map2World(screen);
            return true;
        }
    }
}
