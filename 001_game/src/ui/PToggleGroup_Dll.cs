/*
 * Keeps a list of registered toggles, turns the others off when one reports itself on, exposes the
 * index of the first toggle that is on as an int value, and raises a string event carrying the
 * group's name when that index changes. Toggles join through RegisterToggle and report through
 * NotifyToggleOn, and listeners are dropped when the group is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using pure.ui;
using pure.utils.events;
using UnityEngine;
using UnityEngine.EventSystems;
using XLua;

namespace game.ui
{
    [DisallowMultipleComponent]
    public abstract class PToggleGroup_Dll : UIBehaviour, IUIElement, ILuaEvent, IValueField<int>
    {
        /// <summary>
        /// When false, the first toggle to register is switched on straight away.
        /// </summary>
        [SerializeField] private bool _allowSwitchOff;

        /// <summary>
        /// Registration order defines the index that the value field reads and writes.
        /// </summary>
        private readonly List<PToggle_Dll> _toggles = new();
        private readonly SimpleEvent<string> _event = new();

        public bool allowSwitchOff
        {
            get => _allowSwitchOff;
            set => _allowSwitchOff = value;
        }

        /// <summary>
        /// Throws ArgumentException for null or unregistered toggles, so NotifyToggleOn only
        /// accepts members.
        /// </summary>
        private void ValidateToggleIsInGroup(PToggle_Dll toggle)
        {
            if (toggle == null || !_toggles.Contains(toggle))
                throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}",
                    new object[] {toggle, this}));
        }

        public void NotifyToggleOn(PToggle_Dll toggle)
        {
            ValidateToggleIsInGroup(toggle);
            // The old index comes from another toggle still on before they are cleared; if there
            // is none, it falls back to the first toggle that is on, which can be the caller
            // itself. Example: A on and B notified gives old 0, new 1 and an event; B notified
            // again while it is the only one on gives 1 and 1, so no event.
            var old_v = _toggles.FindIndex(x => x != toggle && x.isOn);
            if (old_v < 0)
                old_v = get_value();
            for (var i = 0; i < _toggles.Count; i++)
                if (_toggles[i] != toggle)
                    _toggles[i].isOn = false;
            var new_v = get_value();
            if (old_v != new_v)
                _event.Invoke(name);
        }

        public void UnregisterToggle(PToggle_Dll toggle)
        {
            if (_toggles.Contains(toggle))
                _toggles.Remove(toggle);
        }

        public void RegisterToggle(PToggle_Dll toggle)
        {
            // Duplicates are ignored, so a toggle keeps its first index.
            if (!_toggles.Contains(toggle))
            {
                _toggles.Add(toggle);
                if (!_allowSwitchOff && _toggles.Count == 1)
                    toggle.isOn = true;
            }
        }

        public bool AnyTogglesOn() => _toggles.Find(x => x.isOn) != null;

        public IEnumerable<PToggle_Dll> ActiveToggles() => _toggles.Where(x => x.isOn);

        /// <summary>
        /// Switch-off is forced on while every toggle is cleared, then the saved flag is put back
        /// so the group's setting is unchanged afterward.
        /// </summary>
        public void SetAllTogglesOff()
        {
            var oldAllowSwitchOff = _allowSwitchOff;
            _allowSwitchOff = true;
            for (var i = 0; i < _toggles.Count; i++)
                _toggles[i].isOn = false;
            _allowSwitchOff = oldAllowSwitchOff;
        }

        public void RemoveAllListeners()
        {
            _event.RemoveAllListeners();
        }

        public void AddListener(Action<string> action)
        {
            _event.AddListener(action);
        }

        public void RemoveListener(Action<string> action)
        {
            _event.RemoveListener(action);
        }

        public void AddListener(LuaFunction call)
        {
            _event.AddListener(call.Cast<Action<string>>());
        }

        public void RemoveListener(LuaFunction call)
        {
            _event.RemoveListener(call.Cast<Action<string>>());
        }

        #region IValueField

        /// <summary>
        /// Out-of-range values, including -1, are ignored; otherwise the toggle at val is set on
        /// and all others off.
        /// </summary>
        void IValueField<int>.SetValue(int val)
        {
            if (val >= 0 && val < _toggles.Count)
                for (var i = 0; i < _toggles.Count; i++)
                    _toggles[i].isOn = i == val;
        }

        int IValueField<int>.GetValue() => get_value();

        /// <summary>
        /// Returns the index of the first toggle that is on, or -1 when none is on or the list is
        /// empty.
        /// </summary>
        private int get_value()
        {
            for (var i = 0; i < _toggles.Count; i++)
                if (_toggles[i].isOn)
                    return i;
            return -1;
        }

        #endregion

        #region Internal

        /// <summary>
        /// Clearing drops every membership, so toggles must call RegisterToggle again after the
        /// group is re-enabled.
        /// </summary>
        protected override void OnDisable()
        {
            _toggles.Clear();
        }

        protected override void OnDestroy()
        {
            RemoveAllListeners();
        }

        #endregion

        #region IUIElement

        string IUIElement.name => name;
        Transform IUIElement.transform => transform;

        #endregion
    }
}
