/*
 * Turns raw touch-screen input into TouchEvent callbacks and copies the scene camera's state for
 * one entity. Each Tick runs the ticker heap first, then reads view mode, position and rotation
 * from SceneCenter.camCtrl, then walks every current touch. For each finger it keeps the last
 * TouchInfo in a fixed array indexed by fingerId, and compares the new phase with it to raise
 * Push, Release, Click or Drag. A tap that ends almost where it was last stored is also passed to
 * SceneIO as an entity click unless it is over UI. Flush hands the entity to an OperationNotify.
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
using UnityEngine.EventSystems;

namespace game.ai.entity
{
    public class AuxIO_Phone : IAuxIO
    {
        private IModelEntity _entity;

        public const int MAX_TOUCH = 4;
        private readonly TickerHeap _heap = new TickerHeap();
        private readonly TouchInfo[] _fingers = new TouchInfo[MAX_TOUCH];
        private readonly TouchEvent _events;

        /// <summary>
        /// The vmode setter indexes this with the int value of CameraViewMode, so entry i serves
        /// the mode whose value is i. Entry 0 is used until a different mode arrives.
        /// </summary>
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
                // The operator is swapped only when the mode actually changes.
                if (_mode != value)
                {
                    _mode = value;
                    _caculator = h_move_calculators[(int) value];
                }
            }
        }

        ICameraOperator IAuxIO.cameraOperator => _caculator;
        IModelEntity IAuxIO.entity => _entity;

        public void SetEntity(IEntity v)
        {
            _entity = v as IModelEntity;
            // A null argument also fails the cast and throws.
            if (_entity == null) throw new System.Exception("entity must typeof IModelEntity");
        }

        public void Enter()
        {
        }

        public void Exit()
        {
        }

        Vector3 IAuxIO.cameraPosition => _cameraPos;
        Quaternion IAuxIO.cameraRotate => _cameraRot;

        TickerHeap IAuxIO.heap => _heap;

        internal AuxIO_Phone(TouchEvent evt)
        {
            _events = evt;
            // A finger not down is stored as Ended, so its first Began is seen as a change.
            for (int i = 0; i < MAX_TOUCH; ++i) _fingers[i].phase = TouchPhase.Ended;
        }

        private readonly OperationNotify _notify = new OperationNotify();
        private Vector3 _cameraPos;
        private Quaternion _cameraRot;

        public void Tick(double now)
        {
            _heap.Execute(now);

            // The camera state is refreshed even on frames with no touches.
            update_host();

            int t_count = Input.touchCount;
            if (t_count == 0) return;
            for (int i = 0; i < t_count; ++i)
            {
                process_touch_at(i);
            }
        }

        private void update_host()
        {
            var hostCam = SceneCenter.camCtrl;
            if (hostCam != null)
            {
                vmode = hostCam.viewMode;
                _cameraPos = hostCam.position;
                _cameraRot = hostCam.rotation;
            }
        }

        private void process_touch_at(int pointerId)
        {
            var t = Input.GetTouch(pointerId);
            // Indirect touches are ignored. So are fingerIds outside 0..MAX_TOUCH-1, which have no
            // slot in _fingers.
            if (t.type == TouchType.Indirect) return;
            if (t.fingerId < 0 || t.fingerId >= MAX_TOUCH) return;

            var old = _fingers[t.fingerId];
            var in_finger = new TouchInfo()
            {
                phase = t.phase,
                screen = t.position,
                touchId = pointerId,
                fingerId = t.fingerId
            };

            // Began, Ended and Canceled are acted on only when they differ from the stored phase,
            // so a repeated report does not fire twice. Moved is always a drag. Stationary matches
            // no case and leaves the stored slot unchanged.
            if (old.phase != t.phase && t.phase != TouchPhase.Moved)
            {
                switch (t.phase)
                {
                    case TouchPhase.Began:
                        in_finger.type = TouchEventType.Push;
                        _events.Invoke(in_finger);
                        _fingers[t.fingerId] = in_finger;
                        break;
                    case TouchPhase.Canceled:
                    case TouchPhase.Ended:
                        in_finger.type = TouchEventType.Release;
                        _events.Invoke(in_finger);
                        // The distance is measured from the last stored position, which is the
                        // Began or the latest Moved point. For example, stored (100,200) and
                        // released at (100.05,200) gives 0.05, so Release, then Click, then
                        // on_click all run.
                        if ((in_finger.screen - old.screen).magnitude < 0.1f)
                        {
                            in_finger.type = TouchEventType.Click;
                            _events.Invoke(in_finger);
                            on_click(in_finger);
                        }
                        // The slot is stored with phase Ended, so the next Began for this finger
                        // counts as a change.
                        in_finger.type = TouchEventType.Nothing;
                        _fingers[t.fingerId] = in_finger;
                        break;
                }
            }
            else if (t.phase == TouchPhase.Moved)
            {
                in_finger.type = TouchEventType.Drag;
                // For example, stored (10,10) and now (13,14) give a delta of (3,4). Storing the
                // new point makes the next delta relative to it.
                in_finger.screenDelta = in_finger.screen - old.screen;
                _fingers[t.fingerId] = in_finger;
                _events.Invoke(in_finger);
            }
        }

        private static void on_click(TouchInfo evt)
        {
            // Taps over UI still raise the Click event above, but are not sent on as entity
            // clicks.
            var over = SceneIO.IsOverUI(evt.screen);
            if (!over)
            {
                SceneIO.ClickEntity(evt.screen);
            }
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
