/*
 * Holds a list of options and the index of the chosen one, and shows the chosen option's text in
 * captionText. Show locates the row through itemText, records its path from the template as
 * sibling indexes, copies the template and fills the copied row once per option. Each row gets a
 * DropdownItem that reports its index back through on_item. That closes the list and sets value,
 * which tells onValueChanged. At most one list exists at a time, and it is destroyed on Hide or
 * when the component is disabled.
 */
using System;
using System.Collections.Generic;
using pure.ui;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace game.ui
{
    /// <summary>
    /// Base of the Dropdown component (mono.dll): captionText shows the chosen option; a click opens
    /// a copy of the hidden template with one copy of its item row per option (itemText showing
    /// the option), and a click on a row chooses that option and closes the list.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class PDropDown_Dll : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private RectTransform _template;
        [SerializeField] private TextBase _captionText;
        [SerializeField] private TextBase _itemText;
        [SerializeField] private int _value;
        /// <summary>
        /// The list inside can be null; the options getter creates it on first use.
        /// </summary>
        [SerializeField] private ProvideDataList _options = new ProvideDataList();
        [SerializeField] private DropdownEvent _onValueChanged = new DropdownEvent();

        /// <summary>
        /// The open list copy, or null when closed; isShown tests it.
        /// </summary>
        [NonSerialized] private GameObject _list;

        public RectTransform template
        {
            get => _template;
            set => _template = value;
        }

        public TextBase captionText
        {
            get => _captionText;
            set
            {
                _captionText = value;
                RefreshShownValue();
            }
        }

        public TextBase itemText
        {
            get => _itemText;
            set => _itemText = value;
        }

        public List<ProvideData> options
        {
            get => _options.options ?? (_options.options = new List<ProvideData>());
            set
            {
                _options.options = value;
                RefreshShownValue();
            }
        }

        public DropdownEvent onValueChanged
        {
            get => _onValueChanged;
            set => _onValueChanged = value;
        }

        /// <summary>
        /// The chosen option, kept inside the options; setting another one tells the listeners.
        /// </summary>
        public int value
        {
            get => _value;
            set => Set(value, true);
        }

        public bool isShown => _list;

        public void SetValueWithoutNotify(int input)
        {
            Set(input, false);
        }

        private void Set(int input, bool sendCallback)
        {
            // The index is clamped to the options: with 3 options, 5 becomes 2 and -1 becomes 0;
            // with none it becomes 0. If the result is unchanged, nothing refreshes and no
            // listener is told.
            input = Mathf.Clamp(input, 0, Mathf.Max(0, options.Count - 1));
            if (input == _value) return;
            _value = input;
            RefreshShownValue();
            if (sendCallback) _onValueChanged.Invoke(_value);
        }

        public void RefreshShownValue()
        {
            if (!_captionText) return;
            var list = options;
            // The caption is empty when the index is outside the list or the option has no text.
            _captionText.text = _value >= 0 && _value < list.Count ? list[_value].text ?? string.Empty : string.Empty;
        }

        /// <summary>
        /// The template's row of one option: the parent of itemText.
        /// </summary>
        public RectTransform GetItemRect()
        {
            return _itemText ? _itemText.transform.parent as RectTransform : null;
        }

        /// <summary>
        /// The template's container of the rows.
        /// </summary>
        public RectTransform GetContent()
        {
            var item = GetItemRect();
            return item ? item.parent as RectTransform : null;
        }

        protected override void Start()
        {
            base.Start();
            // The template is hidden so that only its copies are ever seen.
            if (_template) _template.gameObject.SetActive(false);
            RefreshShownValue();
        }

        protected override void OnDisable()
        {
            // Closing on disable keeps a list copy from staying open after its dropdown is
            // disabled.
            Hide();
            base.OnDisable();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) Show();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Show();
        }

        public void Show()
        {
            // No second list opens while one is shown.
            if (!IsActive() || !IsInteractable() || _list || !_template) return;
            var item = GetItemRect();
            var content = GetContent();
            // The row's container must lie inside the template, so that paths taken from the
            // template lead to the same objects in the copy.
            if (!item || !content || !content.IsChildOf(_template)) return;
            // Paths are taken on the template before it is copied; the copy has the same children
            // in the same order, so following the paths finds the matching objects.
            var itemPath = path_of(item, _template);
            var textPath = path_of(_itemText.transform, item);

            // The copy sits beside the template under the same parent. It starts inactive because
            // the template is inactive, and is only activated once it is filled.
            _list = (GameObject) Object.Instantiate(_template.gameObject, _template.parent);
            _list.name = "Dropdown List";
            var row = follow(_list.transform, itemPath);
            // The copied row stays hidden as the pattern for the option rows and is never shown
            // itself.
            row.gameObject.SetActive(false);
            var list = options;
            for (var i = 0; i < list.Count; i++)
            {
                // Each copy is placed last under the row's parent, so the rows follow the order of
                // the options.
                var copy = (GameObject) Object.Instantiate(row.gameObject, row.parent);
                copy.name = "Item " + i;
                copy.SetActive(true);
                var text = follow(copy.transform, textPath).GetComponent<TextBase>();
                if (text) text.text = list[i].text ?? string.Empty;
                // The added component carries the option's index back to this dropdown when its
                // row is clicked.
                var choice = copy.AddComponent<DropdownItem>();
                choice.owner = this;
                choice.index = i;
            }

            _list.SetActive(true);
        }

        public void Hide()
        {
            if (!_list) return;
            // Destroy takes effect at the end of the frame, so _list is cleared now to make
            // isShown false at once.
            Destroy(_list);
            _list = null;
        }

        private void on_item(int index)
        {
            // The list closes before value is set, so listeners already see the dropdown closed.
            Hide();
            value = index;
        }

        /// <summary>
        /// Sibling indexes from root down to t, so the same child is found in a copy of root.
        /// </summary>
        private static List<int> path_of(Transform t, Transform root)
        {
            var path = new List<int>();
            // Walks up from t and puts each sibling index in front: if item is child 2 of a
            // container that is child 0 of the template, the path is [0, 2].
            for (; t != root; t = t.parent) path.Insert(0, t.GetSiblingIndex());
            return path;
        }

        private static Transform follow(Transform root, List<int> path)
        {
            // Each index in turn picks a child, going down one level per entry.
            foreach (var i in path) root = root.GetChild(i);
            return root;
        }

        private sealed class DropdownItem : MonoBehaviour, IPointerClickHandler
        {
            public PDropDown_Dll owner;
            public int index;

            public void OnPointerClick(PointerEventData eventData)
            {
                if (owner && eventData.button == PointerEventData.InputButton.Left) owner.on_item(index);
            }
        }
    }
}
