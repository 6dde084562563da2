/*
 * Implements a drop-down list. Clicking the button shows the pane, filled with the list given by
 * SetList. Clicking a pane row stores that row as the selection, raises the change event only if
 * the selection differs, always forwards the list event, and then hides the pane. While the pane
 * is shown, a full-canvas blocker sits just behind it, so a click outside also hides it. Opening
 * and closing animate pane size, pane alpha and arrow rotation through three tween runners created
 * in Awake. The pane is checked lazily on the first show.
 */
using pure.refactor;
using System;
using System.Collections;
using System.Collections.Generic;
using pure.ui;
using pure.utils.events;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XLua;
using Object = UnityEngine.Object;

namespace game.ui
{
    public abstract class ComboList_Dll : UIBehaviour, ISelectableContainer, ILuaEvent, IDataList, IValueField<object>
    {
        /// <summary>
        /// Bit flags that choose what animates. fadeIn and fadeOut may combine them.
        /// </summary>
        [Flags]
        public enum FadeMode
        {
            Alpha = 1,
            Height = 2,
            Width = 4
        }

        /// <summary>
        /// Raised with this object's name, only when a row click changes selectedData.
        /// </summary>
        private SimpleEvent<string> _changeEvent = new SimpleEvent<string>();
        /// <summary>
        /// SetList stores the caller's list itself, so later changes to that list appear on the
        /// next open.
        /// </summary>
        private IList<object> _datas;

        /// <summary>
        /// Raised for every row click, before the pane hides.
        /// </summary>
        private SimpleEvent<string, ListEvent> _listEvent = new SimpleEvent<string, ListEvent>();
        /// <summary>
        /// Must implement IDataPane. If it does not, the pane property returns null.
        /// </summary>
        [SerializeField]
        [TypeLimite(typeof(UIBehaviour), new[] { typeof(IDataPane) })]
        private UIBehaviour _pane;
        /// <summary>
        /// Must implement IUIClickable. If it does not, the button property returns null.
        /// </summary>
        [SerializeField]
        [TypeLimite(typeof(UIBehaviour), new[] { typeof(IUIClickable) })]
        private UIBehaviour _button;
        /// <summary>
        /// When height animates on open, the pane is sized to fit at most rowCount rows. This needs
        /// a GridLayoutAlign_Dll on the pane.
        /// </summary>
        public bool autoSize = true;
        public int rowCount = 10;
        [EnumFlag]
        public FadeMode fadeIn = FadeMode.Alpha | FadeMode.Height;
        [EnumFlag]
        public FadeMode fadeOut = FadeMode.Alpha | FadeMode.Height;
        public RectTransform arrow;
        /// <summary>
        /// x is the closed arrow angle around Z in degrees, and y is the open angle.
        /// </summary>
        public Vector2 arrowRotate = new Vector2(0, -90);
        private TweenRunner<Vector2Tween> _tween_size;
        private TweenRunner<FloatTween> _tween_alpha;
        private TweenRunner<FloatTween> _tween_arrow;
        private GameObject _blocker;
        /// <summary>
        /// Set once setup_pane finds a pane. Until then, do_show retries setup on every open.
        /// </summary>
        private bool _paneValid;

        #region IUIComponent Members

        public bool selectable => true;

        #endregion

        #region IUIContainer Members

        public int length => _datas?.Count ?? 0;

        /// <summary>
        /// Derived from selectedData with IndexOf. It returns -1 when there is no list, no
        /// selection, or the selection is not in the list. The setter does nothing without a list
        /// and clears the selection for an out-of-range index.
        /// </summary>
        public int selectedIndex
        {
            get
            {
                if (_datas != null && selectedData != null)
                    return _datas.IndexOf(selectedData);
                return -1;
            }
            set
            {
                if (_datas != null)
                    if (value >= 0 && value < _datas.Count)
                        selectedData = _datas[value];
                    else
                        selectedData = null;
            }
        }

        #endregion

        #region ISelectableContainer Members

        public object selectedData { get; set; }

        #endregion

        public IDataPane pane
        {
            get { return _pane as IDataPane; }
            // Any value that is not a UIBehaviour is stored as null.
            set { _pane = value is UIBehaviour ? (UIBehaviour) value : null; }
        }

        public IUIClickable button
        {
            get { return _button as IUIClickable; }
            set { _button = value is UIBehaviour ? (UIBehaviour) value : null; }
        }

        #region IEventDispatcher Members

        public void AddListener(Action<string> action)
        {
            _changeEvent.AddListener(action);
        }

        public void RemoveListener(Action<string> action)
        {
            _changeEvent.RemoveListener(action);
        }

        #endregion

        #region IEventDispatcher Members

        public void AddListener(Action<string, ListEvent> action)
        {
            _listEvent.AddListener(action);
        }

        public void RemoveListener(Action<string, ListEvent> action)
        {
            _listEvent.RemoveListener(action);
        }

        #endregion

        #region ILuaEvent Members

        /// <summary>
        /// Lua functions are cast to list-event delegates, so Lua listeners receive row clicks, not
        /// change events.
        /// </summary>
        public void AddListener(LuaFunction call)
        {
            _listEvent.AddListener(call.Cast<Action<string, ListEvent>>());
        }

        public void RemoveListener(LuaFunction call)
        {
            _listEvent.RemoveListener(call.Cast<Action<string, ListEvent>>());
        }

        #endregion

        #region ILuaEvent Members

        /// <summary>
        /// Clears both the list listeners and the change listeners, including any added from Lua.
        /// </summary>
        public void RemoveAllListeners()
        {
            _listEvent.RemoveAllListeners();
            _changeEvent.RemoveAllListeners();
        }

        #endregion

        #region IDataList Members

        public void SetList(IList<object> value)
        {
            _datas = value;
        }

        #endregion

        #region IDataList Members

        public object GetDataAt(int index)
        {
            if (_datas != null && index >= 0 && index < _datas.Count)
                return _datas[index];
            return null;
        }

        #endregion


        /// <summary>
        /// Hooks row clicks and button clicks, and hides the pane at start. The tween runners must
        /// exist before any show or hide.
        /// </summary>
        protected override void Awake()
        {
            if (pane != null)
            {
                pane.AddListener(on_list_click);
                GameObjectUtils.SetActive(_pane.gameObject, false);
            }
            if (button != null) button.AddListener(on_button_click);
            _tween_size = new TweenRunner<Vector2Tween>();
            _tween_size.Init(this);
            _tween_alpha = new TweenRunner<FloatTween>();
            _tween_alpha.Init(this);
            _tween_arrow = new TweenRunner<FloatTween>();
            _tween_arrow.Init(this);
        }

        /// <summary>
        /// Resets the arrow to its closed angle each time the component is enabled.
        /// </summary>
        protected override void OnEnable()
        {
            if (arrow)
                arrow.rotation = Quaternion.Euler(new Vector3(0, 0, arrowRotate.x));
        }

        /// <summary>
        /// Compares by reference. Clicking the current selection skips the change event but still
        /// raises the list event and closes the pane.
        /// </summary>
        private void on_list_click(string n, ListEvent evt)
        {
            if (selectedData != evt.data)
            {
                selectedData = evt.data;
                _changeEvent.Invoke(name);
            }
            _listEvent.Invoke(name, evt);
            do_hide(n);
        }

        private void on_button_click(string n)
        {
            do_show();
        }

        /// <summary>
        /// Does nothing when there is no valid pane, when the list is null or empty, or when no
        /// Canvas is found on this object or its parents.
        /// </summary>
        private void do_show()
        {
            if (!_paneValid)
            {
                setup_pane();
                if (!_paneValid)
                    return;
            }
            if (_datas == null || _datas.Count == 0) return;
            using var temp = default(RecycleListVO<Canvas>);
            var parents = temp.list;
            gameObject.GetComponentsInParent(false, parents);
            if (parents.Count == 0) return;
            // GetComponentsInParent searches from this object upward, so parents[0] is the nearest
            // Canvas.
            var rootCanvas = parents[0];
            _blocker = create_block(rootCanvas);

            GameObjectUtils.SetActive(_pane.gameObject, true);

            // The pane receives the same list reference, plus the current selection to highlight.
            pane.SetList(_datas);
            pane.selectedData = selectedData;

            if ((fadeIn & FadeMode.Width) != 0 || (fadeIn & FadeMode.Height) != 0)
            {
                var rect = _pane.GetComponent<RectTransform>();
                var size0 = _button.GetComponent<RectTransform>().rect;
                var size1 = rect.rect;
                // Width follows the button and height follows the pane's current height. Each
                // animated axis starts at 10 units.
                var start = new Vector2(size0.width, size1.height);
                var end = start;
                if ((fadeIn & FadeMode.Height) != 0)
                {
                    start.y = 10;
                    if (autoSize)
                    {
                        var count = Mathf.Min(rowCount, _datas.Count);
                        var grid = _pane.GetComponent<GridLayoutAlign_Dll>();
                        if (!grid)
                        {
                            Debug.LogError("auto size require GridLayoutAlign");
                        }
                        else
                        {
                            var dy = grid.rowHeight;
                            var my = grid.margin.y;
                            // Rows plus the gaps between them. With rowHeight 30, margin.y 4 and 5
                            // rows, the height is 30*5 + 4*4 = 166. count is at least 1 here
                            // because empty lists returned earlier.
                            dy = dy * count + my * (count - 1);
                            end.y = dy;
                        }
                    }
                }
                if ((fadeIn & FadeMode.Width) != 0)
                {
                    start.x = 10;
                }
                fade_size(start, end, 0.15f);
            }


            if ((fadeIn & FadeMode.Alpha) != 0)
            {
                fade_alpha(0, 1, 0.15f);
            }
            if (arrow)
            {
                fade_arrow(arrowRotate.x, arrowRotate.y, 0.15f);
            }
        }

        /// <summary>
        /// ignoreTimeScale keeps the open and close animations running while game time is paused or
        /// scaled.
        /// </summary>
        private void fade_size(Vector2 start, Vector2 end, float duration)
        {
            var tween = new Vector2Tween
            {
                startValue = start,
                targetValue = end,
                duration = duration,
                ignoreTimeScale = true
            };
            tween.AddOnChangedCallback(on_size_update);
            _tween_size.StartTween(tween);
        }

        private void on_size_update(Vector2 size)
        {
            // Writes sizeDelta, which equals the pane size only when the pane's anchors do not
            // stretch.
            _pane.GetComponent<RectTransform>().sizeDelta = size;
        }

        private void fade_alpha(float start, float end, float duration)
        {
            var tween = new FloatTween
            {
                startValue = start,
                targetValue = end,
                duration = duration,
                ignoreTimeScale = true
            };
            tween.AddOnChangedCallback(on_alpha_update);
            _tween_alpha.StartTween(tween);
        }

        private void on_arrow_update(float angle)
        {
            arrow.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
        }

        private void fade_arrow(float start, float end, float duration)
        {
            var tween = new FloatTween
            {
                startValue = start,
                targetValue = end,
                duration = duration,
                ignoreTimeScale = true
            };
            tween.AddOnChangedCallback(on_arrow_update);
            _tween_arrow.StartTween(tween);
        }

        private void on_alpha_update(float a)
        {
            // Adds a CanvasGroup on first use, so the alpha fades the whole pane and its children.
            get_or_add_component<CanvasGroup>(_pane.gameObject).alpha = a;
        }

        /// <summary>
        /// Runs for a row click and for a click on the blocker. It removes the blocker at once so
        /// it catches no more clicks, fades the pane out according to fadeOut, and returns focus to
        /// the button when the button is a Selectable.
        /// </summary>
        private void do_hide(string n)
        {
            if (_blocker)
                DestroyImmediate(_blocker);
            var delay_hide = false;
            if ((fadeOut & FadeMode.Alpha) != 0)
            {
                delay_hide = true;
                fade_alpha(1, 0, 0.15f);
            }
            if ((fadeOut & FadeMode.Width) != 0 || (fadeOut & FadeMode.Height) != 0)
            {
                var rect = _pane.GetComponent<RectTransform>().rect;
                var start = rect.size;
                var end = start;
                if ((fadeOut & FadeMode.Height) != 0)
                {
                    end.y = 10;
                }
                if ((fadeOut & FadeMode.Width) != 0)
                {
                    end.x = 10;
                }
                delay_hide = true;
                fade_size(start, end, 0.15f);
            }
            // A coroutine can only start on an active, enabled behaviour. Otherwise the pane hides
            // without waiting for the fade.
            if (delay_hide && isActiveAndEnabled)
                StartCoroutine(delay_hideList(0.15f));
            else
                hide_list_now();
            if (arrow)
            {
                fade_arrow(arrowRotate.y, arrowRotate.x, 0.15f);
            }
            if (_button is Selectable)
                ((Selectable) _button).Select();
        }

        /// <summary>
        /// Clears the pane's list and selection before deactivating it.
        /// </summary>
        private void hide_list_now()
        {
            pane.SetList(null);
            pane.selectedData = null;
            GameObjectUtils.SetActive(_pane.gameObject, false);
        }

        private IEnumerator delay_hideList(float delay)
        {
            yield return new WaitForSecondsRealtime(delay);
            hide_list_now();
        }

        /// <summary>
        /// Hides the pane so it is not left open while disabled. The blocker is destroyed after 0.1
        /// s.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            if (_blocker)
                Destroy(_blocker, 0.1f);
            hide_list_now();
        }

        /// <summary>
        /// First parents a full-stretch rect with zero sizeDelta under the canvas, so it covers the
        /// whole canvas. It then moves the rect into the pane's parent with worldPositionStays
        /// true, keeping that world size. Placing it at the pane's old sibling index pushes the
        /// pane one step later, so the blocker draws just behind the pane. A click on it hides the
        /// list.
        /// </summary>
        private GameObject create_block(Canvas rootCanvas)
        {
            var blocker = new GameObject("__DROP_LIST_BLOCKER__");
            var block_rect = blocker.AddComponent<RectTransform>();
            var canvas_rect = rootCanvas.GetComponent<RectTransform>();
            block_rect.SetParent(canvas_rect, false);
            block_rect.anchorMax = Vector2.one;
            block_rect.anchorMin = Vector2.zero;
            block_rect.sizeDelta = Vector2.zero;
            var index = _pane.transform.GetSiblingIndex();
            block_rect.SetParent(_pane.transform.parent, true);
            block_rect.SetSiblingIndex(index);
            blocker.AddComponent<BlockTouch>();
            blocker.AddComponent<PClickable_Dll.Runtime>().AddListener(do_hide);
            return blocker;
        }

        internal class BlockTouch : PTouchableRect_Dll
        {
        }

        private void setup_pane()
        {
            if (!_paneValid)
            {
                if (!_pane)
                {
                    Debug.LogError("has no pane", this);
                    return;
                }
                _paneValid = true;
            }
        }

        private static T get_or_add_component<T>(GameObject go) where T : Component
        {
            var tar = go.GetComponent<T>();
            if (!tar)
                tar = go.AddComponent<T>();
            return tar;
        }

        /// <summary>
        /// Sets the selection directly and raises no change event.
        /// </summary>
        void IValueField<object>.SetValue(object val)
        {
            selectedData = val;
        }

        object IValueField<object>.GetValue()
        {
            return selectedData;
        }
    }
}
