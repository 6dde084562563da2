/*
 * Shows a subset of the elements objects, chosen by an integer index that can be set directly,
 * through a value field, or by element name. Each time the index actually changes it raises a
 * change event carrying this object's name. C# delegates and Lua functions subscribe to the same
 * event.
 */
using pure.ui;
using pure.utils.events;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.EventSystems;
using XLua;

namespace game.ui
{
    public abstract class GroupIndexVisible_Dll : UIBehaviour, IValueField<int>, IValueField<string>, ISelectableContainer,
        IUIElement, IUIChangable, IEventDispatcher<string>, IEventInvoker, ILuaEvent
    {
        [SerializeField] private int _index;
        /// <summary>
        /// When set, _index is read as a bit mask, so 5 (binary 101) shows elements 0 and 2;
        /// otherwise only the element whose position equals _index is shown.
        /// </summary>
        [SerializeField] private bool _maskable = false;
        public GameObject[] elements = new GameObject[0];
        private SimpleEvent<string> _changeListener = new SimpleEvent<string>();

        public int selectedIndex
        {
            get => _index;
            set => set_index(value);
        }

        public int length => elements.Length;

        void IValueField<int>.SetValue(int val)
        {
            set_index(val);
        }

        private void set_index(int val)
        {
            // Visibility and listeners update only on a real change, so setting the current index
            // again does nothing.
            if (_index != val)
            {
                _index = val;
                internal_update();
                _changeListener.Invoke(name);
            }
        }

        private void internal_update()
        {
            for (int i = 0; i < elements.Length; i++)
            {
                var visible = _maskable ? (((1 << i) & _index)) != 0 : _index == i;
                GameObjectUtils.SetActive(elements[i], visible);
            }
        }

        void IValueField<string>.SetValue(string val)
        {
            for (int i = 0; i < elements.Length; i++)
            {
                if (elements[i].name == val)
                {
                    set_index(i);
                    return;
                }
            }

            // With no name match the index becomes -1, which hides every element in single-index
            // mode but sets all bits in mask mode.
            set_index(-1);
        }

        string IValueField<string>.GetValue()
        {
            // Out-of-range indices and destroyed elements read back as an empty string.
            if (_index >= 0 && _index < elements.Length)
            {
                var ele = elements[_index];
                if (ele)
                    return ele.name;
            }

            return string.Empty;
        }

        public int GetValue()
        {
            return _index;
        }

        public void RemoveAllListeners()
        {
            _changeListener.RemoveAllListeners();
        }

        public void AddListener(System.Action<string> action)
        {
            _changeListener.AddListener(action);
        }

        public void RemoveListener(System.Action<string> action)
        {
            _changeListener.RemoveListener(action);
        }

        public void AddListener(LuaFunction call)
        {
            _changeListener.AddListener(call.Action<string>);
        }

        public void RemoveListener(LuaFunction call)
        {
            _changeListener.RemoveListener(call.Action<string>);
        }
    }
}
