/*
 * Builds a row or column of tab buttons from a label array, keeps one selected index, and lays the
 * tabs out while driving their RectTransforms. Setters flag invalidation types; Draw then handles
 * them in order: Prefab rebuilds one instance per label and flags everything else, TextStyle
 * restyles tab texts, Style writes text, icon, red point and visibility, Select switches each
 * tab's on state, and Size lays tabs out along the alignment axis and insets them across it.
 * Clicking a different tab updates the selection and raises a change event with the component's
 * name. The string value is the comma-joined label texts used for language switching.
 */
using System;
using System.ComponentModel;
using pure.lang;
using pure.ui;
using pure.utils.fileTools;
using pure.utils.events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using pure.refactor;
using pure.utils.memory;
using pure.utils.task;
using XLua;

namespace game.ui
{
    public abstract class UITabNavigagor_Dll : UICore, ILangElement, ISelectableContainer, IValueField<int>,
        IValueField<string>, ILuaEvent
    {
        [Serializable]
        public class Label
        {
            public LabelType type;

            public string text = string.Empty;

            [LangImage] public string icon = string.Empty;

            public bool redpoint = true;
        }

        public enum LabelType
        {
            String,
            Image
        }

        public enum TabAlignment
        {
            Horizontal = 0,
            Vertical = 1,
        }

        public enum TabSizeMode
        {
            [Description("平均分布")]
            Average,
            [Description("固定尺寸")]
            FixSize,
        }

        public enum MarginH
        {
            Top = 0,
            Bottom = 1
        }

        public enum MarginV
        {
            Left = 0,
            Right = 1
        }

        /// <summary>
        /// Accepts a Component or GameObject; anything else, or a destroyed object, is ignored.
        /// </summary>
        private static void set_active(object c, bool val)
        {
            GameObject g = null;
            if (c is UnityEngine.Component)
            {
                g = ((UnityEngine.Component)c).gameObject;
            }
            else if (c is GameObject)
            {
                g = (GameObject)c;
            }

            if (g)
            {
                GameObjectUtils.SetActive(g, val);
            }
        }

        public TextStyle textStyle => _textStyle;

        [SerializeField] private TextStyle _textStyle = new TextStyle();

        /// <summary>
        /// Not range-checked; an out-of-range index makes draw_selection turn every tab off.
        /// </summary>
        public int selectedIndex
        {
            get => _selected;
            set
            {
                if (_selected != value)
                {
                    _selected = value;
                    Invalidate(InvalidateType.Select);
                }
            }
        }

        public float interval
        {
            get => _interval;
            set
            {
                if (!_interval.Equals(value))
                {
                    _interval = value;
                    Invalidate(InvalidateType.Size);
                }
            }
        }

        public TabAlignment alignment
        {
            get => _align;
            set
            {
                if (_align != value)
                {
                    _align = value;
                    Invalidate(InvalidateType.Size);
                }
            }
        }

        public MarginH marginH
        {
            get => _marginH;
            set
            {
                if (_marginH != value)
                {
                    _marginH = value;
                    Invalidate(InvalidateType.Size);
                }
            }
        }

        public MarginV marginV
        {
            get => _marginV;
            // Unlike the other layout settings this does not invalidate, so a new value only shows
            // at the next layout.
            set { _marginV = value; }
        }


        public bool snap
        {
            get => _snap;
            set { _snap = value; }
        }

        public TabSizeMode sizeMode;

        public RectTransform view;

        public float tabSize = 30;

        public float unselectMargin
        {
            get => _unselectMargin;
            set
            {
                if (!_unselectMargin.Equals(value))
                {
                    _unselectMargin = value;
                    Invalidate(InvalidateType.Size);
                }
            }
        }

        [UnityEngine.Serialization.FormerlySerializedAs("switchMulitLanguage")] [SerializeField]
        private bool _multiLang = true;


        public bool multiLang
        {
            get { return _multiLang; }
            set { _multiLang = value; }
        }

        [SerializeField] private string _langKey = string.Empty;

        public string langKey
        {
            get { return _langKey; }
            set { _langKey = value; }
        }

        public string langContent
        {
            get
            {
                // Image labels contribute an empty slot so positions stay aligned; labels "A", an
                // image, "C" give "A,,C".
                var keys = new string[_labels.Length];
                for (var i = 0; i < keys.Length; i++)
                {
                    keys[i] = _labels[i].type == LabelType.String ? _labels[i].text : string.Empty;
                }

                return string.Join(",", keys);
            }
        }


        /// <summary>
        /// Bit i shows or hides tab i; ~0 shows all of them.
        /// </summary>
        [SerializeField] private int _visibleMask = ~0;


        [SerializeField] private Label[] _labels = new Label[]
        {
            new Label { type = LabelType.String, text = "Tab_0" },
            new Label { type = LabelType.String, text = "Tab_1" },
            new Label { type = LabelType.String, text = "Tab_2" }
        };


        //==============status

        [SerializeField] private int _selected;
        [SerializeField] private float _interval;
        [SerializeField] private TabAlignment _align;
        [SerializeField] private MarginH _marginH;
        [SerializeField] private MarginV _marginV;
        [SerializeField] private bool _snap;

        [SerializeField] private float _unselectMargin;
        private SimpleEvent<string> _changeListener = new SimpleEvent<string>();
        private DrivenRectTransformTracker _tracker;

        private PTab_Dll[] _elements;

        public int visibleMask
        {
            get => _visibleMask;
            set
            {
                if (_visibleMask != value)
                {
                    _visibleMask = value;
                    Invalidate(InvalidateType.Style);
                }
            }
        }

        public int length => _labels.Length;

        public void Restore(string val)
        {
            // An empty value yields an array of nulls, so every string label's text becomes null;
            // for "X,Y" over three labels, only the first two string labels change and the third
            // keeps its text.
            var frags = string.IsNullOrEmpty(val) ? new string[_labels.Length] : val.Split(',');
            for (int i = 0, imax = frags.Length < _labels.Length ? frags.Length : _labels.Length; i < imax; i++)
            {
                if (_labels[i].type == LabelType.String)
                {
                    _labels[i].text = frags[i];
                }
            }
        }

        protected override void Draw()
        {
            if (!prefab)
            {
                Debug.LogError(transform.GetFullPath() + " . prefab lost");
                return;
            }

            // A prefab rebuild flags the other steps without scheduling so the checks below run
            // them in this same pass.
            if (IsInvalidate(InvalidateType.Prefab))
            {
                Invalidate(InvalidateType.Size, false);
                Invalidate(InvalidateType.TextStyle, false);
                Invalidate(InvalidateType.Style, false);
                Invalidate(InvalidateType.Select, false);
                DrawStyle();
            }

            if (IsInvalidate(InvalidateType.TextStyle))
            {
                draw_textstyle();
            }

            // Style and selection both change visibility or margins, so they also flag a layout.
            if (IsInvalidate(InvalidateType.Style))
            {
                draw_data();
                Invalidate(InvalidateType.Size, false);
            }

            if (IsInvalidate(InvalidateType.Select))
            {
                draw_selection();
                Invalidate(InvalidateType.Size, false);
            }

            if (IsInvalidate(InvalidateType.Size))
            {
                draw_layout();
            }
        }

        private void draw_layout()
        {
            // Horizontal lays tabs out along x and applies margins on y; Vertical swaps the axes.
            switch (_align)
            {
                case TabAlignment.Horizontal:
                    update_child(0);
                    update_margin(1);
                    break;
                case TabAlignment.Vertical:
                    update_child(1);
                    update_margin(0);
                    break;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        protected override void DrawStyle()
        {
            // ClearChildren also drops the old tab listeners and the element array before new
            // instances are made.
            ClearChildren();
            remove_toggle_listeners();

            _elements = new PTab_Dll[_labels.Length];
            for (int i = 0; i < _labels.Length; i++)
            {
                var gi = UIUtiltiy.Instantiate(prefab, rectTransform, false);
                var gir = gi.transform as RectTransform;
                if (null != gir)
                {
                    // Each instance is anchored to the parent's top-left with a zero pivot, so the
                    // later inset-and-size calls place it from the edges.
                    gir.anchorMin = UnityEngine.Vector2.up;
                    gir.anchorMax = UnityEngine.Vector2.up;
                    gir.anchoredPosition = Vector3.zero;
                    gir.pivot = UnityEngine.Vector2.zero;
                }

                var comp = gi.GetComponentInChildren<PTab_Dll>();
                _elements[i] = comp;
                comp.ForseDisabled();
                // The index lets on_trigger map a clicked tab back to its label.
                comp.index = i;
                comp.changeHandler.AddListener(on_trigger);
            }
        }

        private void on_trigger(PTab_Dll button)
        {
            // Only clicks that change the selection raise the change event; selectedIndex and
            // SetValue(int) change it silently.
            if (_selected != button.index)
            {
                _selected = button.index;
                Invalidate(InvalidateType.Select);
                _changeListener.Invoke(name);
            }
        }

        private void draw_selection()
        {
            for (int i = 0, imax = _elements.Length; i < imax; i++)
            {
                _elements[i].isOn = i == _selected;
            }
        }

        private void remove_toggle_listeners()
        {
            if (null == _elements)
            {
                return;
            }

            for (int i = 0; i < _elements.Length; i++)
            {
                if (_elements[i])
                {
                    _elements[i].changeHandler.RemoveAllListeners();
                }
            }

            // After this the element array is null, so tabs exist again only after DrawStyle
            // rebuilds them.
            _elements = null;
        }

        private void draw_data()
        {
            for (int i = 0; i < _elements.Length; i++)
            {
                var ui = _elements[i];
                var label = _labels[i];
                if (!ui)
                {
                    continue;
                }

                // With mask 0b101, tabs 0 and 2 are shown and tab 1 is hidden; hidden tabs keep
                // their old content.
                var vis = (_visibleMask & (1 << i)) != 0;

                if (vis)
                {
                    // A string label without a text component, or an image label without an image,
                    // leaves the tab's content as it was.
                    if (label.type == LabelType.String && ui.targetText)
                    {
                        ui.targetText.text = label.text;
                        set_active(ui.img, false);
                        set_active(ui.targetText, true);
                    }
                    else if (label.type == LabelType.Image && ui.img)
                    {
                        ui.img.icon = label.icon;
                        set_active(ui.img, true);
                        set_active(ui.targetText, false);
                    }

                    if (ui.redpoint)
                    {
                        set_active(ui.redpoint, label.redpoint);
                    }
                }

                set_active(ui, vis);
            }
        }

        private void draw_textstyle()
        {
            if (null == _elements)
            {
                return;
            }

            for (int idx = 0; idx < _elements.Length; idx++)
            {
                if (_elements[idx] && _elements[idx].targetText)
                {
                    _textStyle.Validate(_elements[idx].targetText);
                }
            }
        }

        public void AddListener(Action<string> action)
        {
            _changeListener.AddListener(action);
        }

        public void RemoveListener(Action<string> action)
        {
            _changeListener.RemoveListener(action);
        }


        public void AddListener(LuaFunction call)
        {
            _changeListener.AddListener(call.Cast<Action<string>>());
        }

        public void RemoveListener(LuaFunction call)
        {
            _changeListener.RemoveListener(call.Cast<Action<string>>());
        }

        public void RemoveAllListeners()
        {
            _changeListener.RemoveAllListeners();
        }

        protected override void ClearChildren()
        {
            remove_toggle_listeners();
            base.ClearChildren();
        }

        protected override void OnDestroy()
        {
            RemoveAllListeners();
            remove_toggle_listeners();
            base.OnDestroy();
        }

        public void SetValue(int val)
        {
            selectedIndex = val;
        }

        int IValueField<int>.GetValue()
        {
            return _selected;
        }

        public void SetValue(string val)
        {
            Restore(val);
        }

        string IValueField<string>.GetValue()
        {
            return langContent;
        }

        /// <summary>
        /// Clears the driven-property tracker before recording this axis again; SetLayoutVertical
        /// adds to it without clearing.
        /// </summary>
        public void SetLayoutHorizontal()
        {
            _tracker.Clear();
            if (_align == TabAlignment.Horizontal)
            {
                update_child(0);
            }
            else
            {
                update_margin(0);
            }
        }

        public void SetLayoutVertical()
        {
            if (_align == TabAlignment.Vertical)
            {
                update_child(1);
            }
            else
            {
                update_margin(1);
            }
        }

        /// <summary>
        /// Returns null before the tabs are built and for any index outside the range.
        /// </summary>
        public PTab_Dll GetUI(int idx)
        {
            if (null == _elements)
            {
                return null;
            }

            if (idx >= 0 && idx < _elements.Length)
            {
                return _elements[idx];
            }

            return null;
        }

        public void SetRedpoint(int index, bool vis)
        {
            // Out-of-range indexes are ignored, and a style redraw is flagged only when the flag
            // actually changes.
            if (index >= 0 && index < _labels.Length)
            {
                var label = _labels[index];
                if (label.redpoint != vis)
                {
                    label.redpoint = vis;
                    Invalidate(InvalidateType.Style);
                }
            }
        }

        private void update_child(int axis)
        {
            // Layout assumes the first _labels.Length children are the tabs in label order, and is
            // skipped while there are fewer children.
            if (_labels.Length > transform.childCount)
            {
                return;
            }

            var edge = axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top;

            var actSize = 0;
            // Without snap every label keeps a slot, hidden or not; with snap only visible labels
            // that are RectTransforms are counted.
            if (!_snap)
            {
                actSize = _labels.Length;
            }
            else
            {
                for (int i = 0; i < _labels.Length; i++)
                {
                    var clr = transform.GetChild(i);
                    if (!(clr is RectTransform clir))
                    {
                        continue;
                    }

                    if ((_visibleMask & (1 << i)) != 0)
                    {
                        actSize++;
                    }
                }
            }


            var rt = rectTransform.rect;
            var rto = rt.size[axis];


            if (sizeMode == TabSizeMode.FixSize)
            {
                if (!view)
                {
                    view = GetComponent<RectTransform>();
                }

                // The view is resized to fit the tabs: 3 tabs of size 30 with interval 5 give 3*30
                // + 2*5 = 100, then each tab gets tabSize.
                rto = tabSize * actSize + (actSize - 1) * _interval;

                rt = view.rect;
                var size = rt.size;
                size[axis] = rto;
                rt.size = size;
                var a = (RectTransform.Axis)axis;
                view.SetSizeWithCurrentAnchors(a, rto);

                var mask = axis == 0 ? DrivenTransformProperties.SizeDeltaX : DrivenTransformProperties.SizeDeltaY;
                // The view's size on this axis is recorded as driven by this component.
                _tracker.Add(this, view, mask);

                rto = tabSize;
            }
            else
            {
                var labelCount = actSize;
                // Average mode splits the parent's size after intervals: width 300, interval 10
                // and 3 tabs give (300 - 20) / 3 ≈ 93.3 per tab.
                rto = (rto - _interval * (labelCount - 1)) / labelCount;
            }


            var t = axis == 0
                ? DrivenTransformProperties.AnchoredPositionX | DrivenTransformProperties.SizeDeltaX
                : DrivenTransformProperties.AnchoredPositionY | DrivenTransformProperties.SizeDeltaY;

            var offset = 0.0f;


            // A hidden tab without snap still advances the offset, leaving a gap; with snap it is
            // skipped and the next visible tab takes its place.
            for (int i = 0; i < _labels.Length; i++)
            {
                var clr = transform.GetChild(i);
                var clir = clr as RectTransform;
                if (clir && null!=clir && (_visibleMask & (1 << i)) != 0)
                {
                    clir.SetInsetAndSizeFromParentEdge(edge, offset, rto);
                    _tracker.Add(this, clir, t);
                }
                else if (_snap)
                {
                    continue;
                }

                offset += rto + _interval;
            }
        }

        private void update_margin(int axis)
        {
            if (_labels.Length > transform.childCount)
            {
                return;
            }

            // The cross-axis edge comes from marginV for x and marginH for y, so the unselected
            // inset is measured from that side.
            var edge = axis == 0
                ? _marginV == MarginV.Left ? RectTransform.Edge.Left : RectTransform.Edge.Right
                : _marginH == MarginH.Top
                    ? RectTransform.Edge.Top
                    : RectTransform.Edge.Bottom;
            var rt = rectTransform.rect;
            var rto = rt.size;

            var t = axis == 0 ? DrivenTransformProperties.AnchoredPositionX | DrivenTransformProperties.SizeDeltaX
                : DrivenTransformProperties.AnchoredPositionY | DrivenTransformProperties.SizeDeltaY;

            for (int i = 0; i < _labels.Length; i++)
            {
                var clr = transform.GetChild(i);
                var clir = clr as RectTransform;
                if (clir && null != clir)
                {
                    var s = rto[axis];
                    // Each tab spans the parent on this axis; unselected ones are inset and
                    // shortened by _unselectMargin, so with height 40 and margin 6 the selected
                    // tab is 40 at inset 0 and the others are 34 at inset 6.
                    var offset = i == _selected ? 0 : _unselectMargin;

                    s -= offset;

                    clir.SetInsetAndSizeFromParentEdge(edge, offset, s);
                    _tracker.Add(this, clir, t);
                }
            }
        }
    }
}
