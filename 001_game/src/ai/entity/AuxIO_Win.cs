/*
 * Turns Windows mouse and keyboard state, read each frame from Unity's legacy Input, into entries
 * on the entity's OperationCollection and into TouchEvent callbacks. Tick first checks for a scene
 * lock or focused text input; if either is found it clears all state and blocks every held input
 * until release. Otherwise it runs the ticker heap, caches the mouse ray, UI hover and Escape
 * state, then updates the mouse buttons, WASD, number keys and F1 to F3 in that order. Each edge
 * is recorded as the frame it happened on, so "this frame" checks compare against _currentFrame.
 * update_host then emits Locate, LocateEnd, Fire or Move operations, and scene_click handles
 * selection; SetEntity must run before the first Tick.
 */
using game.manager;
using game.physic;
using pure.stateMachine;
using pure.ticker;
using pure.utils.input;
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

namespace game.ai.entity {
    public class AuxIO_Win : IAuxIO, IAuxInternalTick {
        private IModelEntity _entity;
        /// <summary>
        /// Runs only on ticks that are not locked, is exposed through IAuxIO.heap, and is cleared
        /// on Exit.
        /// </summary>
        private readonly TickerHeap _heap = new TickerHeap();
        private readonly TouchEvent _events;
        private cam.ICameraOperator _caculator;
        private cam.CameraViewMode _mode;
        /// <summary>
        /// Flushed into the entity through IAuxIO.Flush.
        /// </summary>
        private readonly OperationNotify _notify;
        // Logic Input State
        private Vector2 _screen;
        /// <summary>
        /// Cached world hit point for the frame stored in _worldFrame; _hasWorld tells whether that
        /// cached lookup found a point.
        /// </summary>
        private Vector3 _world;
        private long _currentFrame;
        private long _worldFrame;
        private bool _hasWorld;
        /// <summary>
        /// Rebuilt from the mouse position each tick; if no camera is found, the previous ray is
        /// kept.
        /// </summary>
        private Ray _ray;
        // Camera
        private bool _esc_up;
        /// <summary>
        /// Set when Escape is held during a reset, so releasing it afterwards does not count as an
        /// Escape-up.
        /// </summary>
        private bool _escBlockedUntilRelease;
        private Vector3 _cameraPos;
        private Quaternion _cameraRotate;
        // Mouse Arrays (Legacy Input Manager indices: 0=Left, 1=Right, 2=Middle)
        private readonly long[] _mouseDown = new long[3];
        private readonly long[] _mouseClick = new long[3];
        private readonly long[] _mouseUp = new long[3];
        private readonly bool[] _mouseHold = new bool[3];
        /// <summary>
        /// Raw pressed state from the previous tick, used to detect edges; unlike _mouseHold, it
        /// also follows presses that began over UI.
        /// </summary>
        private readonly bool[] _umouse = new bool[3];
        private readonly bool[] _mouseBlockedUntilRelease = new bool[3];
        private readonly Vector3[] _pressPosition = new Vector3[3];
        /// <summary>
        /// Measured in the same units as Tick's now; a release counts as a click when it comes
        /// within CLICK_INTERVAL of this time.
        /// </summary>
        private readonly double[] _pressTime = new double[3];
        // Inputs
        public static int ActiveSkillSet {
            get => s_activeSkillSet;
            set => s_activeSkillSet = value == 1 ? 1 : 0;
        }
        /// <summary>
        /// Last slot and set sent as Fire, so that ending a locate on the same slot reuses that
        /// slot's set.
        /// </summary>
        private int _lastFiredSlot = -1;
        private int _lastFiredSlotSet;
        /// <summary>
        /// Indices line up with _directions: W is forward, S back, A left, D right.
        /// </summary>
        private readonly KeyCode[] _moveKeys = new[] { KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D };
        private readonly long[] _movePress = new long[4];
        private readonly long[] _moveRelease = new long[4];
        private readonly bool[] _moveHolds = new bool[4];
        private readonly bool[] _moveKeyBlockedUntilRelease = new bool[4];
        private readonly Vector3[] _directions = new[] { Vector3.forward, Vector3.back, Vector3.left, Vector3.right };
        private bool _overUI;
        /// <summary>
        /// Indexed like _slots, where index i is KeyCode.Alpha i and slot i; NUM_KEYS equals the
        /// length of _slots.
        /// </summary>
        private readonly bool[] _keyHold = new bool[NUM_KEYS];
        private readonly long[] _keyDown = new long[NUM_KEYS];
        private readonly long[] _keyUp = new long[NUM_KEYS];
        private readonly bool[] _keyBlockedUntilRelease = new bool[NUM_KEYS];
        private readonly KeySLotPair[] _slots = new KeySLotPair[] {
            new KeySLotPair(KeyCode.Alpha0, 0),
            new KeySLotPair(KeyCode.Alpha1, 1),
            new KeySLotPair(KeyCode.Alpha2, 2),
            new KeySLotPair(KeyCode.Alpha3, 3),
            new KeySLotPair(KeyCode.Alpha4, 4),
            new KeySLotPair(KeyCode.Alpha5, 5),
            new KeySLotPair(KeyCode.Alpha6, 6),
            new KeySLotPair(KeyCode.Alpha7, 7),
            new KeySLotPair(KeyCode.Alpha8, 8),
            new KeySLotPair(KeyCode.Alpha9, 9),
        };
        /// <summary>
        /// Pet keys fire slots 9 to 11 under PET_SKILL_SET instead of ActiveSkillSet.
        /// </summary>
        private readonly KeySLotPair[] _petSlots = new KeySLotPair[] {
            new KeySLotPair(KeyCode.F1, 9),
            new KeySLotPair(KeyCode.F2, 10),
            new KeySLotPair(KeyCode.F3, 11),
        };
        private readonly bool[] _petKeyHold = new bool[3];
        private readonly long[] _petKeyDown = new long[3];
        private readonly long[] _petKeyUp = new long[3];
        private readonly bool[] _petKeyBlockedUntilRelease = new bool[3];
        // Camera Modes
        private cam.CameraViewMode vmode {
            set {
                if (_mode != value) {
                    _mode = value;
                    _caculator = h_move_calculators[(int)value];
                }
            }
        }
        #region Init
        public AuxIO_Win(TouchEvent e) {
            _notify = new OperationNotify();
            _events = e;
            _caculator = h_move_calculators[0];
        }
        /// <summary>
        /// Throws unless the entity implements IModelEntity; Tick reads _entity straight away, so
        /// this must come first.
        /// </summary>
        public void SetEntity(IEntity v) {
            _entity = v as IModelEntity;
            if (_entity == null) {
                throw new Exception("entity must typeof IModelEntity");
            }
        }
        #endregion
        #region IO Implementation
        cam.ICameraOperator IAuxIO.cameraOperator => _caculator;
        IModelEntity IAuxIO.entity => _entity;
        Vector3 IAuxIO.cameraPosition => _cameraPos;
        Quaternion IAuxIO.cameraRotate => _cameraRotate;
        TickerHeap IAuxIO.heap => _heap;
        #endregion
        #region Main Tick
        public void Tick(double now) {
            _currentFrame = _entity.time.frame;

            // Resetting on every locked or typing frame marks currently held inputs as blocked, so
            // a key held while typing cannot fire once focus leaves.
            if (SceneIO.locked || is_text_input_active()) {
                reset_input_state();
                return;
            }

            _heap.Execute(now);

            // 1. Update Logic Input (Cached Per Frame)
            _screen = UnityEngine.Input.mousePosition;
            // Prefers SceneCenter.mainCamera and falls back to Camera.main.
            var camera = SceneCenter.mainCamera ? SceneCenter.mainCamera : UnityEngine.Camera.main;
            if (camera) _ray = camera.ScreenPointToRay(_screen);
            // Must be computed before update_mouse, which records presses only when they happen
            // outside UI.
            _overUI = SceneIO.IsOverUI();

            bool escHeld = UnityEngine.Input.GetKey(KeyCode.Escape);
            // While blocked, _esc_up stays false; the release that clears the block produces no up
            // event.
            if (_escBlockedUntilRelease) {
                if (!escHeld) {
                    _escBlockedUntilRelease = false;
                }
                _esc_up = false;
            } else {
                _esc_up = UnityEngine.Input.GetKeyUp(KeyCode.Escape);
            }

            // Edge updates run before update_host, so update_host sees this frame's stamps.
            for (int i = 0; i < 3; ++i) update_mouse(i, now);
            for (int i = 0; i < _moveKeys.Length; ++i) update_movekey(i);
            for (int i = 0; i < NUM_KEYS; ++i) update_firekey(i);
            for (int i = 0; i < _petKeyHold.Length; ++i) update_petfirekey(i);

            update_host();
            scene_click();
        }
        #endregion
        /// <summary>
        /// Has two paths. When a locate is active, the first matching input wins and the method
        /// returns, so no Fire or free Move is sent. The order is: Escape-up or a right click
        /// outside UI aborts; a left click confirms; a newly pressed number key or pet key ends the
        /// locate; otherwise the aim is updated and keyboard movement is allowed. When no locate is
        /// active, it sends Move and then Fire for each held input.
        /// </summary>
        private void update_host() {
            var opt = _entity.operation;

            // Check for skill fire output
            if (opt.TryGet(OperationCode.Fire, out var output) && output.frame == _currentFrame) {
                _lastFiredSlot = output.slot;
                _lastFiredSlotSet = output.slotSet;
            }

            // Sync camera from control
            var control = SceneCenter.camCtrl;
            if (control != null) {
                vmode = control.viewMode;
                _cameraPos = control.position;
                _cameraRotate = control.rotation;
            }

            var locationInfo = _entity.attackCollection.GetLocationInfo();
            if (locationInfo) {
                // Example: F1 fired slot 9 with set 5, and the locate is on slot 9, so set 5 is
                // used; for any other located slot, ActiveSkillSet is used.
                int slotSet = locationInfo.slot == _lastFiredSlot ? _lastFiredSlotSet : ActiveSkillSet;
                // Abort and confirm both send LocateEnd; the aborting flag set first is what tells
                // them apart.
                if (_esc_up || (is_mouse_click(MouseKey.Right) && !_overUI)) {
                    _entity.attackCollection.aborting = true;
                    fire_slot(locationInfo.slot, slotSet, opt, OperationCode.LocateEnd);
                    return;
                }
                if (is_mouse_click(MouseKey.Left) && !_overUI) {
                    fire_slot(locationInfo.slot, slotSet, opt, OperationCode.LocateEnd);
                    return;
                }

                // Process Firing Keys (Single Shot)
                for (int i = 0; i < _slots.Length; i++) {
                    // Only the press edge counts here, not a hold; keys are scanned in index order
                    // and the first one found wins.
                    if (_keyDown[i] == _currentFrame) {
                        // The same slot confirms the current locate; a different number key sends
                        // LocateEnd for that key's own slot under ActiveSkillSet.
                        if (_slots[i].slot == locationInfo.slot) fire_slot(locationInfo.slot, slotSet, opt, OperationCode.LocateEnd);
                        else fire_regular_slot(i, opt, OperationCode.LocateEnd);
                        return;
                    }
                }
                for (int i = 0; i < _petSlots.Length; i++) {
                    if (_petKeyDown[i] == _currentFrame) {
                        fire_pet_slot(i, opt, OperationCode.LocateEnd);
                        return;
                    }
                }
                
                // Update Aim
                if (!_entity.attackCollection.uilocating) {
                    opt.Set(OperationCode.Locate, new OperationVO() { opcode = OperationCode.Locate, world = get_world (), io = IOAction.Hold });
                }

                // Movement during location is allowed
                if (keyboard_move(out var moveInfo))
                    opt.Set(OperationCode.Move, moveInfo);
                return;
            }

            if (mouse_move(out var info))
                opt.Set(OperationCode.Move, info);

            // Attack start (First shot is Fire)
            if (is_mouse_hold(MouseKey.Right)) {
                fire_regular_slot(0, opt, OperationCode.Fire);
            }
            for (int i = 0; i < _slots.Length; i++) {
                if (_keyHold[i]) {
                    fire_regular_slot(i, opt, OperationCode.Fire);
                }
            }
            for (int i = 0; i < _petSlots.Length; i++) {
                if (_petKeyHold[i]) {
                    fire_pet_slot(i, opt, OperationCode.Fire);
                }
            }
        }
        /// <summary>
        /// Uses the raw mouse position, not the cached world point, for selection.
        /// </summary>
        private void scene_click() {
            // Left click outside UI while not locating -> select
            if (!_entity.attackCollection.GetLocationInfo() &&
                is_mouse_click(MouseKey.Left) &&
                !_overUI) {
                SceneIO.ClickEntity(UnityEngine.Input.mousePosition);
            }
        }
        private void fire_regular_slot(int index, OperationCollection opt, OperationCode code) {
            fire_slot(_slots[index].slot, ActiveSkillSet, opt, code);
        }
        private void fire_pet_slot(int index, OperationCollection opt, OperationCode code) {
            fire_slot(_petSlots[index].slot, PET_SKILL_SET, opt, code);
        }
        /// <summary>
        /// Only Fire updates the remembered slot and set; a world point of Vector3.zero is sent
        /// when no hit is found.
        /// </summary>
        private void fire_slot(int slot, int slotSet, OperationCollection opt, OperationCode code) {
            if (code == OperationCode.Fire) {
                _lastFiredSlot = slot;
                _lastFiredSlotSet = slotSet;
            }
            opt.Set(code, new OperationVO() { opcode = code, slot = slot, slotSet = slotSet, io = IOAction.Hold, world = get_world() });
        }
        #region Logic Implementation
        /// <summary>
        /// Handles one button, indexed 0 left, 1 right, 2 middle. While blocked it only follows the
        /// raw state in _umouse, so clearing the block while released adds no stray up edge. A
        /// press records stamps and a hold only outside UI, but the Push touch event is sent either
        /// way. A release always sends Release and stamps up.
        /// </summary>
        private void update_mouse(int mouse, double now) {
            bool down = UnityEngine.Input.GetMouseButton(mouse);
            if (_mouseBlockedUntilRelease[mouse]) {
                if (!down) {
                    _mouseBlockedUntilRelease[mouse] = false;
                }
                _umouse[mouse] = down;
                _mouseHold[mouse] = false;
                return;
            }

            bool isDownEvent = down && !_umouse[mouse];
            if (isDownEvent) _umouse[mouse] = true;

            bool isUpEvent = !down && _umouse[mouse];
            if (isUpEvent) _umouse[mouse] = false;

            if (isDownEvent) {
                if (!_overUI) {
                    _mouseDown[mouse] = _currentFrame;
                    _mouseHold[mouse] = true;
                    _pressPosition[mouse] = get_world();
                    _pressTime[mouse] = now;
                }
                var touch_info = new TouchInfo() {
                    over = _overUI ? TouchOver.Mediator : TouchOver.Scene,
                    fingerId = mouse,
                    phase = UnityEngine.TouchPhase.Began,
                    screen = UnityEngine.Input.mousePosition,
                    touchId = mouse,
                    type = TouchEventType.Push,
                    world = get_world()
                };
                _events.Invoke(touch_info);
            }
            if (isUpEvent) {
                var touch_info = new TouchInfo() {
                    over = _overUI ? TouchOver.Mediator : TouchOver.Scene,
                    fingerId = mouse,
                    phase = UnityEngine.TouchPhase.Ended,
                    screen = UnityEngine.Input.mousePosition,
                    touchId = mouse,
                    type = TouchEventType.Release,
                    world = get_world()
                };
                _events.Invoke(touch_info);

                _mouseUp[mouse] = _currentFrame;
                // Click happens on mouse up if the press lasted less than 0.3s
                if (now - _pressTime[mouse] < CLICK_INTERVAL) {
                    _mouseClick[mouse] = _currentFrame;
                    // The same TouchInfo is sent again as Click, after the Release event.
                    touch_info.type = TouchEventType.Click;
                    _events.Invoke(touch_info);
                }
                _mouseHold[mouse] = false;
            }
        }
        private void update_firekey(int index) {
            // While an IME composition is selected, the key is treated as released.
            bool down = UnityEngine.Input.GetKey(_slots[index].keycode) && !UnityEngine.Input.imeIsSelected;

            if (_keyBlockedUntilRelease[index]) {
                if (!down) {
                    _keyBlockedUntilRelease[index] = false;
                }
                _keyHold[index] = false;
                return;
            }

            if (down && !_keyHold[index]) {
                _keyDown[index] = _currentFrame;
                _keyHold[index] = true;
            }
            if (!down && _keyHold[index]) {
                _keyUp[index] = _currentFrame;
                _keyHold[index] = false;
            }
        }
        private void update_petfirekey(int index) {
            bool down = UnityEngine.Input.GetKey(_petSlots[index].keycode) && !UnityEngine.Input.imeIsSelected;

            if (_petKeyBlockedUntilRelease[index]) {
                if (!down) {
                    _petKeyBlockedUntilRelease[index] = false;
                }
                _petKeyHold[index] = false;
                return;
            }

            if (down && !_petKeyHold[index]) {
                _petKeyDown[index] = _currentFrame;
                _petKeyHold[index] = true;
            }
            if (!down && _petKeyHold[index]) {
                _petKeyUp[index] = _currentFrame;
                _petKeyHold[index] = false;
            }
        }

        /// <summary>
        /// Text input counts as active during IME selection, or when the selected object has a
        /// component named InputField or TMP_InputField whose public bool isFocused reads true.
        /// </summary>
        private static bool is_text_input_active() {
            if (UnityEngine.Input.imeIsSelected) return true;

            var eventSystem = EventSystem.current;
            if (!eventSystem) return false;

            var selected = eventSystem.currentSelectedGameObject;
            if (!selected) return false;

            return is_focused_text_component(selected.GetComponent("InputField"))
                || is_focused_text_component(selected.GetComponent("TMP_InputField"));
        }

        /// <summary>
        /// Reads isFocused through reflection; a missing, non-bool or unreadable property, or a
        /// throwing getter, counts as not focused.
        /// </summary>
        private static bool is_focused_text_component(Component component) {
            if (!component) return false;

            var property = component.GetType().GetProperty("isFocused", BindingFlags.Instance | BindingFlags.Public);
            if (property == null || property.PropertyType != typeof(bool) || !property.CanRead) {
                return false;
            }

            try {
                return (bool)property.GetValue(component, null);
            } catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Every input held right now is marked blocked until released. All stamps go to
        /// long.MinValue so no "this frame" check matches. _overUI is forced true, and the cached
        /// world point is marked as missing.
        /// </summary>
        private void reset_input_state() {
            for (int i = 0; i < _mouseHold.Length; i++) {
                _mouseHold[i] = false;
                _mouseBlockedUntilRelease[i] = UnityEngine.Input.GetMouseButton(i);
                _umouse[i] = _mouseBlockedUntilRelease[i];
                _mouseDown[i] = long.MinValue;
                _mouseClick[i] = long.MinValue;
                _mouseUp[i] = long.MinValue;
                _pressTime[i] = double.NegativeInfinity;
            }

            for (int i = 0; i < _keyHold.Length; i++) {
                _keyHold[i] = false;
                _keyBlockedUntilRelease[i] = UnityEngine.Input.GetKey(_slots[i].keycode);
                _keyDown[i] = long.MinValue;
                _keyUp[i] = long.MinValue;
            }

            for (int i = 0; i < _petKeyHold.Length; i++) {
                _petKeyHold[i] = false;
                _petKeyBlockedUntilRelease[i] = UnityEngine.Input.GetKey(_petSlots[i].keycode);
                _petKeyDown[i] = long.MinValue;
                _petKeyUp[i] = long.MinValue;
            }

            for (int i = 0; i < _moveHolds.Length; i++) {
                _moveHolds[i] = false;
                _moveKeyBlockedUntilRelease[i] = UnityEngine.Input.GetKey(_moveKeys[i]);
                _movePress[i] = long.MinValue;
                _moveRelease[i] = long.MinValue;
            }

            _esc_up = false;
            _escBlockedUntilRelease = UnityEngine.Input.GetKey(KeyCode.Escape);
            _overUI = true;
            _hasWorld = false;
        }
        /// <summary>
        /// Same edge logic as the fire keys; the holds summed in keyboard_move come from here.
        /// </summary>
        private void update_movekey(int index) {
            bool held = UnityEngine.Input.GetKey(_moveKeys[index]);
            if (_moveKeyBlockedUntilRelease[index]) {
                if (!held) {
                    _moveKeyBlockedUntilRelease[index] = false;
                }
                _moveHolds[index] = false;
                return;
            }

            if (held && !_moveHolds[index]) {
                _movePress[index] = _currentFrame;
                _moveHolds[index] = true;
            }
            if (!held && _moveHolds[index]) {
                _moveRelease[index] = _currentFrame;
                _moveHolds[index] = false;
            }
        }
        /// <summary>
        /// Computed at most once per frame. The navScene raycast is tried first, then a horizontal
        /// plane at the entity's position, e.g. a ray that misses the navmesh still lands at the
        /// entity's height. With no navScene it returns false and pos stays zero.
        /// </summary>
        private bool try_getworld(out Vector3 pos) {
            pos = Vector3.zero;
            if (_worldFrame == _currentFrame) {
                pos = _world;
                return _hasWorld;
            }
            _worldFrame = _currentFrame;
            _hasWorld = false;

            var nav = _entity.navScene;
            if (nav != null) {
                int layer;
                if (nav.Raycast(_ray, out pos, out layer)) {
                    _world = pos;
                    _hasWorld = true;
                }
                else {
                    var plane = new UnityEngine.Plane(Vector3.up, _entity.position);
                    float dist = 0;
                    if (plane.Raycast(_ray, out dist)) {
                        _world = pos = _ray.GetPoint(dist);
                        _hasWorld = true;
                    }
                }
            }
            return _hasWorld;
        }
        private Vector3 get_world() {
            if (!try_getworld(out var pos)) return Vector3.zero;
            return pos;
        }
        /// <summary>
        /// Combines this frame's left-button flags. If any is set outside UI and a world point
        /// exists, it moves there; otherwise it falls back to WASD.
        /// </summary>
        private bool mouse_move(out OperationVO info) {
            info = new OperationVO();
            // Collect States
            if (is_mouse_down(MouseKey.Left)) info.io |= IOAction.Down;
            if (is_mouse_hold(MouseKey.Left)) info.io |= IOAction.Hold;
            if (is_mouse_click(MouseKey.Left)) info.io |= IOAction.Click;
            if (is_mouse_up(MouseKey.Left)) info.io |= IOAction.Up;

            if (info.io != IOAction.None && !_overUI) {
                if (try_getworld(out var pos)) {
                    info.opcode = OperationCode.Move;
                    info.world = pos;
                    return true;
                }
            }
            return keyboard_move(out info);
        }
        private bool keyboard_move(out OperationVO info) {
            info = new OperationVO();
            Vector3 dir = default;
            // Directions are summed, not normalized: W+D gives (1,0,1), while W+S cancels to zero,
            // which means no move.
            for (int i = 0; i < 4; i++) if (_moveHolds[i]) dir += _directions[i];

            if (dir != Vector3.zero) {
                info.opcode = OperationCode.Move;
                var args = new cam.CameraCalcArgs() { camPos = _cameraPos, camRotate = _cameraRotate, offset = dir };
                // The active camera operator turns the offset into a world position, using the
                // camera pose copied in update_host.
                info.world = _caculator.CalcPosition(_entity, args);
                info.frame = _currentFrame;
                info.io = IOAction.Hold;
                return true;
            }
            return false;
        }
        #endregion
        #region Helpers
        /// <summary>
        /// The up, click and down helpers are true only on the frame whose stamp matches
        /// _currentFrame.
        /// </summary>
        private bool is_mouse_hold(MouseKey mouse) => _mouseHold[(int)mouse];
        private bool is_mouse_up(MouseKey mouse) => _mouseUp[(int)mouse] == _currentFrame;
        private bool is_mouse_click(MouseKey mouse) => _mouseClick[(int)mouse] == _currentFrame;
        private bool is_mouse_down(MouseKey mouse) => _mouseDown[(int)mouse] == _currentFrame;
        #endregion
        #region Lifecycle
        public void Enter() { }
        public void Exit() => _heap.Clear();
        #endregion
        void IAuxIO.Flush() => _notify.Flush(_entity);
        /// <summary>
        /// Sets hold and stamps directly for number keys only; the next update_firekey reads the
        /// real key state and can undo them.
        /// </summary>
        void IAuxIO.DebugTriggerKeycode(KeyCode code, bool press) {
            for (int i = 0; i < NUM_KEYS; ++i) {
                if (_slots[i].keycode == code) {
                    _keyHold[i] = press;
                    if (press) _keyDown[i] = _currentFrame;
                    else _keyUp[i] = _currentFrame;
                    break;
                }
            }
        }
        /// <summary>
        /// Static and shared by all instances; the order must match the int values of the view
        /// mode.
        /// </summary>
        private static readonly cam.ICameraOperator[] h_move_calculators = new cam.ICameraOperator[] {
            new cam.CameraOperator_Bird(),
            new cam.CameraOperator_Tps(),
            new cam.CameraOperator_Fps()
        };

        /// <summary>
        /// Compared against differences of Tick's now.
        /// </summary>
        private const float CLICK_INTERVAL = 0.3f;
        private const int NUM_KEYS = 10;
        private const int PET_SKILL_SET = 5;
        private static int s_activeSkillSet;
    }
}
