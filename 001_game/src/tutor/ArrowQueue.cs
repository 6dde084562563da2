/*
 * Shows tutorial arrows that point at UI elements, grouped by the node's groupId, with one
 * ArrowQueue for each group. TutorCenter.Tick calls UpdateNow once per frame, and each queue
 * updates its arrows in list order. It stops at the first arrow that is still loading, waiting or
 * running, so the arrows in a group play one after another. When an arrow fails, the queue walks
 * back through the earlier arrows and undoes them until one is running again. A FocusArrow loads
 * its prefab, waits for a TutorRegister with its key, places itself over the register's focus
 * target and forwards presses or clicks to that target. It completes after maxCount uses or once
 * its duration has elapsed.
 */
using game.lua;
using pure.lua;
using pure.ui;
using pure.utils.debug;
using pure.utils.memory;
using pure.utils.mathTools;
using pure.assetdb;
using pure.ticker;
using pure.utils.events;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using XLua;
using Object = UnityEngine.Object;

namespace game.tutor
{
    [LuaCallCSharp, LuaNameSpace]
    public class ArrowQueue : IDisposable
    {
        /// <summary>
        /// Maps a group id to its queue, so each group has at most one entry.
        /// </summary>
        private static readonly Dictionary<long, ArrowQueue> m_queue = new Dictionary<long, ArrowQueue>();

        /// <summary>
        /// Holds the group id passed to the constructor.
        /// </summary>
        internal long nodeId { get; }

        [LuaNameSpace]
        public static void Add(ITutorNode node)
        {
            long groupId = node.groupId;
            // The first node of a group creates the queue for that group.
            if (!m_queue.TryGetValue(groupId, out var arrowQueue))
            {
                arrowQueue = new ArrowQueue(groupId);
                m_queue.Add(groupId, arrowQueue);
            }

            arrowQueue.insert(node);
        }

        [LuaNameSpace]
        public static void RemoveGroup(long node)
        {
            // An unknown group id is ignored.
            if (m_queue.TryGetValue(node, out var arrowQueue))
            {
                arrowQueue.Dispose();
                m_queue.Remove(node);
            }
        }

        [BlackList]
        internal static void Clear()
        {
            foreach (var pair in m_queue)
            {
                pair.Value.Dispose();
            }

            m_queue.Clear();
        }

        [BlackList]
        internal static void UpdateNow(double now)
        {
            foreach (var pair in m_queue)
            {
                pair.Value.update(now);
            }
        }

        /// <summary>
        /// Rented from ListPool and returned in do_dispose, where the field is set to null.
        /// </summary>
        private List<FocusArrow> _list = ListPool<FocusArrow>.Get();

        internal ArrowQueue(long id)
        {
            nodeId = id;
        }

        private void insert(ITutorNode node)
        {
            long guid = node.guid;
            // A node whose guid is already in the list is not added a second time.
            for (int i = 0; i < _list.Count; i++)
            {
                if (_list[i].guid == guid) return;
            }

            var arrow = new FocusArrow(node);
            _list.Add(arrow);
        }

        /// <summary>
        /// Arrows after a pending one are not updated at all, so their prefab loading only starts
        /// once the earlier arrows are finished.
        /// </summary>
        private void update(double now)
        {
            int fail_i = -1;
            for (int i = 0; i < _list.Count; i++)
            {
                var arr = _list[i];
                arr.Update(now);
                var status = arr.status;
                if (status == FocusArrow.Status.Running || status == FocusArrow.Status.Loading ||
                    status == FocusArrow.Status.Wait)
                {
                    return;
                }

                // Success arrows are passed over; the first Failure arrow ends the scan.
                if (status == FocusArrow.Status.Failure)
                {
                    fail_i = i;
                    break;
                }
            }

            if (fail_i == -1) return;

            // Example: arrow 1 succeeded and arrow 2 failed with its target hidden. Undo sets
            // arrow 2 to Wait, then sets arrow 1 back to Running if its target is visible, and the
            // walk stops there.
            for (int i = fail_i; i >= 0; i--)
            {
                var arr = _list[i];
                arr.Undo();
                var status = arr.status;
                if (status == FocusArrow.Status.Running)
                {
                    break;
                }
            }
        }

        private void do_dispose()
        {
            // The _disposed flag makes a second call, from Dispose or the finalizer, do nothing.
            if (_disposed) return;
            _disposed = true;
            if (_list == null) return;
            foreach (var arrow in _list)
            {
                arrow.Stop();
            }

            ListPool<FocusArrow>.Release(_list);
            _list = null;
        }

        ~ArrowQueue()
        {
            do_dispose();
        }

        private bool _disposed = false;

        public void Dispose()
        {
            do_dispose();
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Drives one tutorial arrow through the states Loading, Wait, Running and then Success or
    /// Failure, with state copied from its ITutorNode at construction.
    /// </summary>
    class FocusArrow
    {
        private readonly ITutorNode _node;
        private readonly string _tutorKey;
        private readonly int _maxCount;
        private readonly object _args;
        private readonly string _prefab;
        private readonly float _duration;

        private IEnumerator _process;
        private GameObject _go;
        private TutorArrow_Dll _arrow;
        private RectTransform _arrowTransform;
        private TutorRegister _register;
        private UIBehaviour _target;
        private UIBehaviour _trigger;
        internal Status status { get; private set; }
        /// <summary>
        /// Counts uses of the trigger since the last Undo and is compared with _maxCount.
        /// </summary>
        private int _count;
        private MissionStatus _missionStatus = MissionStatus.Running;
        /// <summary>
        /// Set once the arrow has been on stage while running, so leaving the stage afterwards
        /// counts as Failure rather than as still waiting.
        /// </summary>
        private bool _historyRendered = false;
        private Transform _layer;
        /// <summary>
        /// Seconds accumulated only on frames where the register is on stage, compared with
        /// _duration.
        /// </summary>
        private float _passed;

        internal long guid { get; }

        /// <summary>
        /// The node is written only when the value changes.
        /// </summary>
        private void mission_status(MissionStatus v)
        {
            if (_missionStatus != v)
            {
                _missionStatus = v;
                _node.status = (int) v;
            }
        }

        internal FocusArrow(ITutorNode node)
        {
            _node = node;
            guid = node.guid;
            _tutorKey = node.tutorKey;
            _prefab = node.prefab;
            _args = node.targetObject;
            _maxCount = node.maxCount;
            // A maxCount of -1 means no use limit.
            if (_maxCount == -1) _maxCount = int.MaxValue;
            _duration = node.duration;
            // A duration under 0.01 s, such as 0, turns off the time limit.
            if (_duration < 0.01f) _duration = float.MaxValue;
            status = Status.Loading;
            // Creating the iterator runs none of its body, so loading starts on the first Update.
            _loading = load_instant();
        }

        /// <summary>
        /// A register with no parent Canvas is never on stage.
        /// </summary>
        private static bool on_stage(Behaviour reg)
        {
            var cvs = reg.GetComponentInParent<Canvas>();
            return cvs && cvs.isActiveAndEnabled && reg.isActiveAndEnabled;
        }

        private static void align_to(RectTransform target, RectTransform arrow)
        {
            // Because load_instant sets the arrow's anchors to zero, anchoredPosition counts from
            // the lower-left corner of the parent.
            var r = target.GetBounds((RectTransform)arrow.parent);
            var center = r.center;
            arrow.anchoredPosition = center;
        }

        private static void align_size(RectTransform target, RectTransform trigger, Vector2 extend)
        {
            var r = target.GetBounds((RectTransform)trigger.parent);
            var extended = RectMath2F.Extend(r, extend.x, extend.y);
            trigger.sizeDelta = extended.size;
        }

        internal void Update(double now)
        {
            // Loading advances one step per call, and the iterator is dropped once it finishes.
            if (_loading != null && !_loading.MoveNext()) _loading = null;
            if (_loading != null || status == Status.Success) return;
            if (_process != null && !_process.MoveNext()) _process = null;
            // A failed load leaves _arrow null and status at Loading, so the method returns here.
            if (_process != null || !_arrow) return;

            if (status == Status.Wait)
            {
                // A register found once is kept, so the lookup by key runs only until it first
                // succeeds.
                if (!_register && !TutorCenter.TryGet(_tutorKey, out _register))
                {
                    return;
                }

                status = Status.Running;
            }

            if (status != Status.Running) return;

            // Off stage before it was ever shown, the arrow keeps waiting. After it has been
            // shown, it fails, hides and undoes any pause it caused.
            if (!on_stage(_register))
            {
                if (_historyRendered)
                {
                    status = Status.Failure;
                    GameObjectUtils.SetActive(_go, false);
                    if (_arrow.forcePause)
                    {
                        GameTicker.Resume();
                    }
                }

                return;
            }

            _passed += Time.deltaTime;
            // Example: with a duration of 3, the arrow completes after about 3 s of on-stage
            // frames, even with no click.
            if (_passed >= _duration)
            {
                complete();
                return;
            }

            _historyRendered = true;

            // The target is looked up again every frame, so the arrow follows changes in the
            // register's focus.
            _target = _register.GetFocus(_args);
            if (_target && _target.isActiveAndEnabled)
            {
                ensure_trigger();

                GameObjectUtils.SetActive(_go, true);
                // Moving to the last sibling draws the arrow above the rest of its layer.
                _go.gameObject.transform.SetAsLastSibling();
                align_to(_target.GetComponent<RectTransform>(), _arrowTransform);
                if (_trigger && _node.autoSize)
                    align_size(_target.GetComponent<RectTransform>(), _trigger.GetComponent<RectTransform>(),
                        _node.extend);
                // The ticker is resumed again in complete, on failure and in Stop.
                if (_arrow.forcePause)
                {
                    GameTicker.Pause();
                }
            }
            else
            {
                GameObjectUtils.SetActive(_go, false);
            }
        }

        internal void Undo()
        {
            // This relies on the enum order: only Running, Success and Failure are reset.
            if (status >= Status.Running)
            {
                _historyRendered = false;
                _count = 0;
                _target = _register.GetFocus(_args);
                if (!_target || !_target.isActiveAndEnabled)
                {
                    GameObjectUtils.SetActive(_go, false);
                    status = Status.Wait;
                }
                else
                {
                    status = Status.Running;
                }
            }
        }

        /// <summary>
        /// Hides the arrow, reports Success to the node and releases any press still held on the
        /// target.
        /// </summary>
        private void complete()
        {
            GameObjectUtils.SetActive(_go, false);
            mission_status(MissionStatus.Success);
            status = Status.Success;
            if (_target is IUIPressable pressable) pressable.ManualInvoke(false);
            if (_arrow.forcePause)
            {
                GameTicker.Resume();
            }
        }

        private void on_trigger_press(string n, bool on)
        {
            if (_target is IUIPressable pressable)
            {
                // Pressing down resumes the ticker that the arrow may have paused.
                if (on)
                {
                    GameTicker.Resume();
                }

                if (!on)
                {
                    // Only releases are counted; with maxCount 2, the second release completes the
                    // arrow before the release is forwarded.
                    if (++_count >= _maxCount)
                    {
                        complete();
                    }
                }

                pressable.ManualInvoke(on);
            }
        }

        private void on_trigger_click(string n)
        {
            if (_target is IUIClickable clickable)
            {
                // The click is counted, and may complete the arrow, before it is forwarded to the
                // target.
                if (++_count >= _maxCount)
                {
                    complete();
                }

                clickable.ManualInvoke();
            }
        }

        private void ensure_trigger()
        {
            // Runs until a trigger has been added, since _trigger stays null when the target is
            // neither clickable nor pressable.
            if (_trigger || !_arrow) return;
            var trigger = _arrow.GetTrigger((TutorArrowShape) _node.shape);
            if (!trigger)
            {
                GlobalLogger.Error($"{_go} trigger lost");
                return;
            }

            // Only the trigger chosen for the node's shape stays visible.
            _arrow.HideIfNot(trigger);

            var go = trigger.gameObject;
            if (_target is IUIClickable)
            {
                _trigger = go.AddComponent<PClickable_Dll.Runtime>();
                ((IUIClickable) _trigger).AddListener(on_trigger_click);
            }
            else if (_target is IUIPressable)
            {
                _trigger = go.AddComponent<PPressable_Dll.Runtime>();
                ((IUIPressable) _trigger).AddListener(on_trigger_press);
            }
        }

        public void Stop()
        {
            // The ticker is resumed only when this arrow could have paused it: running, already
            // shown and set to force a pause.
            if (_arrow && _arrow.forcePause && status == Status.Running && _historyRendered)
            {
                GameTicker.Resume();
            }

            if (_go)
            {
                GameObjectPool.Back(_go);
            }

            if (_trigger)
            {
                // Removed immediately, so the listener is gone before the pooled object is used
                // again.
                Object.DestroyImmediate(_trigger);
                _trigger = null;
            }

            if (_target is IUIPressable pressable)
            {
                pressable.ManualInvoke(false);
            }

            _go = null;
            _arrow = null;
            _arrowTransform = null;
        }

        private IEnumerator _loading;

        private IEnumerator load_instant()
        {
            var loader = new PrefabLoader();
            var e = loader.Read(_prefab, AssetLife.SceneLife);
            // The loader is stepped one frame at a time until it finishes.
            while (e.MoveNext())
            {
                yield return null;
            }

            var prefab = loader.prefab;
            // On a missing prefab or a missing TutorArrow_Dll the coroutine ends with status still
            // at Loading.
            if (!prefab)
            {
                GlobalLogger.Error($"arrow skin {_prefab} lost)");
                yield break;
            }

            _go = GameObjectPool.Get(prefab);
            _arrow = _go.GetComponentInChildren<TutorArrow_Dll>();
            if (!_arrow)
            {
                GlobalLogger.Error($"arrow skin {_prefab} TutorArrow lost)");
                yield break;
            }

            _arrowTransform = _arrow.GetComponent<RectTransform>();
            _arrowTransform.anchorMax = Vector2.zero;
            _arrowTransform.anchorMin = Vector2.zero;
            _arrowTransform.pivot = Vector2.one * 0.5f;
            var layer = get_layer();
            _layer = layer.transform;
            // With worldPositionStays set to false, the object keeps its local layout under the
            // layer, and it stays hidden until the arrow is running.
            _go.transform.SetParent(_layer, false);
            GameObjectUtils.SetActive(_go, false);

            if (_arrow.text)
            {
                var d = _node.description;
                // A null description becomes an empty string.
                d = string.IsNullOrEmpty(d) ? string.Empty : d;
                _arrow.text.text = d;
            }

            status = Status.Wait;
        }


        /// <summary>
        /// Falls back to the debug UI layer when no UI group exists, and otherwise uses the group's
        /// "Top" layer.
        /// </summary>
        private static game.ui.Layer get_layer()
        {
            if (game.mediator.CanvasManager.uiGroup == null)
            {
                return game.mediator.CanvasManager.debugUILayer;
            }

            return game.mediator.CanvasManager.uiGroup.GetLayerByName("Top");
        }

        /// <summary>
        /// Undo compares with &gt;=, so the order Loading, Wait, Running, Success, Failure matters.
        /// </summary>
        internal enum Status
        {
            Loading,
            Wait,
            Running,
            Success,
            Failure
        }
    }
}
