/*
 * Reads touches, or on non-mobile platforms three mouse buttons treated as touches, and turns them
 * into TouchEvent callbacks and a Move operation on the entity. Each Tick runs the ticker heap,
 * records the entity's frame number, updates every pointer slot, copies the host camera's state,
 * and then, if any pointer was polled, builds a Move from pointer 0. Per-slot arrays hold the
 * frames of the last down, up and click, a held flag, and the press time and world point. The
 * is_mouse_* checks compare those frames with the current frame, so each flag reads true only in
 * the frame it was set. World points come from a raycast into the entity's nav scene, falling back
 * to a horizontal plane at the entity's height.
 */
using game.cam;
using game.manager;
using game.mono.data;
using game.physic;
using pure.utils.events;
using pure.utils.input;
using pure.ticker;
using pure.stateMachine;
using UnityEngine;

namespace game.ai.entity
{
    public class AuxIO_PhoneSceneClick : IAuxIO
    {
        private IModelEntity _entity;

        private const int MAX_TOUCH = 4;
        /// <summary>
        /// A release counts as a click when now minus the press time is below this, in the same
        /// units as the now passed to Tick.
        /// </summary>
        private const float CLICK_INTERVAL = 0.3f;

        /// <summary>
        /// These three arrays hold frame numbers from _entity.time.frame. A flag reads as set only
        /// while its stored frame equals _currentFrame.
        /// </summary>
        private readonly long[] _mouseDown = new long[MAX_TOUCH];
        private readonly long[] _mouseClick = new long[MAX_TOUCH];
        private readonly long[] _mouseUp = new long[MAX_TOUCH];
        private readonly bool[] _mouseHold = new bool[MAX_TOUCH];
        /// <summary>
        /// Marks a slot as already pressed, so a held touch or button gives one Push rather than
        /// one per frame.
        /// </summary>
        private readonly bool[] _umouse = new bool[MAX_TOUCH];
        private readonly Vector3[] _pressPosition = new Vector3[MAX_TOUCH];
        /// <summary>
        /// Press start time, compared against CLICK_INTERVAL on release.
        /// </summary>
        private readonly double[] _pressTime = new double[MAX_TOUCH];
        private long _currentFrame;
        private readonly TickerHeap _heap = new TickerHeap();

        private Vector3 _cameraPos;
        private Quaternion _cameraRotate;
        private readonly TouchEvent _events;

        private static readonly ICameraOperator[] h_move_calculators = new ICameraOperator[]
        {
            new CameraOperator_Bird(),
            new CameraOperator_Tps(),
            new CameraOperator_Fps(),
        };
        private ICameraOperator _caculator = h_move_calculators[0];
        private CameraViewMode _mode;

        private CameraViewMode vmode
        {
            set
            {
                if (_mode != value)
                {
                    _mode = value;
                    _caculator = h_move_calculators[(int) value];
                }
            }
        }

        ICameraOperator IAuxIO.cameraOperator => _caculator;
        IModelEntity IAuxIO.entity => _entity;  
        Vector3 IAuxIO.cameraPosition => _cameraPos;
        Quaternion IAuxIO.cameraRotate => _cameraRotate;
        TickerHeap IAuxIO.heap => _heap;
        private readonly OperationNotify _notify = new OperationNotify();

        public AuxIO_PhoneSceneClick(TouchEvent e)
        {
            _events = e;
        }

        public void SetEntity(IEntity v)
        {
            _entity = v as IModelEntity;
            if (_entity == null) throw new System.Exception("entity must typeof IModelEntity");
        }

        public void Enter()
        {
            Input.multiTouchEnabled = true;
        }

        public void Exit()
        {
            // Drops any pending tickers so nothing scheduled runs after exit.
            _heap.Clear();
        }

        /// <summary>
        /// Off mobile platforms the mouse button is read as a touch: held means Began and released means
        /// Ended, so Ended is reported every frame the button is up.
        /// </summary>
        private Touch get_touch(int pointerid)
        {
            if (!Application.isMobilePlatform)
            {
                var t = new Touch();
                // Unity numbers mouse buttons 0 left, 1 right, 2 middle, so pointer ids double as
                // button indices here.
                if (Input.GetMouseButton(pointerid))
                {
                    t.phase = TouchPhase.Began;
                }
                else
                {
                    t.phase = TouchPhase.Ended;
                }
                t.position = Input.mousePosition;
                return t;
            }
            else
            {
                return Input.GetTouch(pointerid);
            }
        }

        public void Tick(double now)
        {
            _heap.Execute(now);

            // SetEntity must have run before the first Tick, since _entity is dereferenced here.
            _currentFrame = _entity.time.frame;
            var c = Input.touchCount;
                
            if (!Application.isMobilePlatform)
            {
                // Off mobile platforms, three mouse buttons are polled no matter how many touches there
                // are.
                c = 3;
            }

            // On mobile, touchCount can exceed MAX_TOUCH, and update_touch drops the extra ids.
            for (int i = 0; i < c; ++i)
            {
                update_touch(i, now);
            }

            update_host();

            // On mobile with no touches, no Move is built. Off mobile c is 3, so mouse_move runs
            // every frame.
            if (c > 0)
            {
                var _op = _entity.operation;
                if (mouse_move(out var move))
                {
                    _op.Set(OperationCode.Move, move);
                }
            }
        }

        private void update_host()
        {
            var host = SceneCenter.camCtrl;
            if (host != null)
            {
                vmode = host.viewMode;
                _cameraPos = host.position;
                _cameraRotate = host.rotation;
            }
        }

        private bool get_world(Touch t, out Vector3 w)
        {
            w = Vector3.zero;
            //mono camera raycast
            var cam = SceneCenter.mainCamera ? SceneCenter.mainCamera : Camera.main;
            // With no camera the result is false and w stays zero.
            if (!cam) return false;

            var sc = _entity.navScene;
            if (sc == null) return false;

            var ray = cam.ScreenPointToRay(t.position);
            // A nav-scene hit is preferred over the plane fallback.
            if (sc.Raycast(ray, out w, out _)) return true;

            //退而求其次，与水平面交互
            var p = new Plane(Vector3.up, _entity.position);
            float v = 0;
            // The plane has an up normal and passes through the entity's position. The cast fails
            // when the ray is parallel to it or meets it behind the camera.
            if (p.Raycast(ray, out v))
            {
                w = ray.GetPoint(v);
                return true;
            }


            return false;
        }

        private void update_touch(int pointerId, double now)
        {
            // Slots beyond the arrays are ignored.
            if (pointerId >= MAX_TOUCH) return;

            var t = get_touch(pointerId);

            //PC上，一帧只有一次点击，Move某些时刻会叠加下一个状态
            var began = (t.phase == TouchPhase.Began ||
                         t.phase == TouchPhase.Moved ||
                         t.phase == TouchPhase.Stationary) && !_umouse[pointerId];
            // began is true only on the first frame of a press. If a button is held over frames
            // 1–3, frame 1 gives began and sets _umouse, so frames 2 and 3 give false.
            if (began)
            {
                _umouse[pointerId] = true;
            }

            var ended = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
            if (ended)
            {
                // Clearing the mark here lets the next press count as began again.
                _umouse[pointerId] = false;
            }

            //over ui
            var over = SceneIO.IsOverUI(t.position);
            if (began)
            {
                // The hit result is ignored, so world is zero when nothing is hit. The Push event
                // below is raised even over UI, tagged Mediator, but press state is recorded only
                // off UI.
                get_world(t, out var world);
                if (!over)
                {
                    _mouseDown[pointerId] = _currentFrame;
                    _mouseHold[pointerId] = true;
                    _pressPosition[pointerId] = world;
                    _pressTime[pointerId] = now;
                }

                var touch = new TouchInfo()
                {
                    over = over ? TouchOver.Mediator : TouchOver.Scene,
                    fingerId = pointerId,
                    phase = TouchPhase.Began,
                    screen = t.position,
                    touchId = pointerId,
                    type = TouchEventType.Push,
                    world = world
                };
                _events.Invoke(touch);
            }

            // Because of the mouse mapping, an End event fires every frame the button is up,
            // but up and click flags only after a real hold.
            if (!ended) return;
            // This runs every frame the slot is up, so Release events repeat while the button is
            // released.
            get_world(t, out var w);
            var end_touch = new TouchInfo()
            {
                over = over ? TouchOver.Mediator : TouchOver.Scene,
                fingerId = pointerId,
                phase = TouchPhase.Ended,
                screen = t.position,
                touchId = pointerId,
                type = TouchEventType.Release,
                world = w
            };
            _events.Invoke(end_touch);

            // Up and click flags are set only for a press recorded off UI. Pressing at now=10.0
            // and releasing at 10.2 gives 0.2 < 0.3, so Up, Click and a Click event. Releasing at
            // 10.5 gives Up only.
            if (_mouseHold[pointerId])
            {
                _mouseUp[pointerId] = _currentFrame;
                if (now - _pressTime[pointerId] < CLICK_INTERVAL)
                {
                    _mouseClick[pointerId] = _currentFrame;
                    // The Release info is reused with only the type changed, so Click carries the
                    // same screen and world points.
                    end_touch.type = TouchEventType.Click;
                    _events.Invoke(end_touch);
                }

                _mouseHold[pointerId] = false;
            }
        }


        /// <summary>
        /// Merges the four slot-0 flags into io. The result is true only when some flag is set,
        /// pointer 0 is not over UI and a world point is found. Because Hold stays set while
        /// pressed, a Move is produced on every held frame that has a hit.
        /// </summary>
        private bool mouse_move(out OperationVO info)
        {
            var t = get_touch(0);
            info = default(OperationVO);
            if (is_mouse_down(MouseKey.Left)) info.io |= IOAction.Down;
            if (is_mouse_hold(MouseKey.Left)) info.io |= IOAction.Hold;
            if (is_mouse_click(MouseKey.Left)) info.io |= IOAction.Click;
            if (is_mouse_up(MouseKey.Left)) info.io |= IOAction.Up;

            // Short-circuit order means the raycast runs only when a flag is set and the pointer
            // is off UI.
            if (info.io != IOAction.None && !SceneIO.IsOverUI(t.position) && get_world(t, out var w))
            {
                info.opcode = OperationCode.Move;
                info.world = w;
                return true;
            }

            return false;
        }

        private bool is_mouse_hold(MouseKey mouse)
        {
            return _mouseHold[(int) mouse];
        }

        private bool is_mouse_up(MouseKey mouse)
        {
            return _mouseUp[(int) mouse] == _currentFrame;
        }

        private bool is_mouse_click(MouseKey mouse)
        {
            return _mouseClick[(int) mouse] == _currentFrame;
        }

        private bool is_mouse_down(MouseKey mouse)
        {
            return _mouseDown[(int) mouse] == _currentFrame;
        }

        void IAuxIO.Flush()
        {
            _notify.Flush(_entity);
        }

        void IAuxIO.DebugTriggerKeycode(KeyCode code, bool press)
        {
            
        }
    }
}
