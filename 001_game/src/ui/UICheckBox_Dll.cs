/*
 * Wraps a child PToggle_Dll as an on/off control that raises two events named after this object: a
 * toggle event with the new state and a plain click event. The state is kept in _selected so it
 * survives the toggle being swapped out by a Style draw. Each newly bound toggle is set to that
 * state.
 */
using System;
using pure;
using pure.ui;
using UnityEngine;
using UnityEngine.UI;
using XLua;
using pure.utils.events;
using UnityEngine.Events;

namespace game.ui
{
	public abstract class UICheckBox_Dll : UIButtonCore ,IUIClickable,IEventDispatcher<string>,ILuaEvent, IUIChangable<bool>,IEventDispatcher<string,bool>,IValueField<bool>,ISelectableContainer
	{
		readonly SimpleEvent<string,bool> _onToggle = new SimpleEvent<string, bool>();
		readonly SimpleEvent<string> _click = new SimpleEvent<string>();

		private PToggle_Dll _trigger;

		private bool _selected;

		
		public bool isOn
		{
			get
			{
				// Reads the live toggle, so it is false while no toggle is bound, even if selected
				// is true.
				return _trigger && _trigger.isOn;
			}
		}
		
		public bool selected
		{

			get
			{
				return _selected;
			}
			set{
				_selected = value;
				if( _trigger)
				{
					_trigger.isOn = value;
				}
			}
		}
		
		public int selectedIndex
		{
			get
			{
				return _selected ? 1:0;
			}
			set{
				// Any index other than 1 clears the selection; for example, 2 gives false.
				selected = value == 1;
			}
		}

		public int length
		{
			get
			{
				// Two entries, unselected and selected, matching selectedIndex 0 and 1.
				return 2;
			}
		}

		protected override void DrawStyle()
		{
			Set(null);
			base.DrawStyle();
			Set(GetComponentInChildren<PToggle_Dll>()); 
		}

		private void Set(PToggle_Dll val)
		{
			
			if (_trigger)
			{
				_trigger.onValueChanged.RemoveListener(on_toggle);
				_trigger.onClick.RemoveListener(on_click);
			}

			_trigger = val;

			if (_trigger)
			{
				_trigger.onValueChanged.AddListener(on_toggle);
				_trigger.onClick.AddListener(on_click);


				_trigger.isOn = _selected;
			}
		}

		private void on_toggle(bool val )
		{
			_selected = val;
			_onToggle.Invoke(name,  val);
		}

		private void on_click()
		{
			_click.Invoke(name);
		}

		public void AddListener(Action<string, bool> action)
		{
			_onToggle.AddListener(action);
		}

		public void RemoveListener(Action<string, bool> action)
		{
			_onToggle.RemoveListener(action);
		}

		public void RemoveAllListeners()
		{
			_onToggle.RemoveAllListeners();
			_click.RemoveAllListeners();
		}
		public void AddListener(Action<string> action)
		{
			_click.AddListener(action);
		}

		public void RemoveListener(Action<string> action)
		{
			_click.RemoveListener(action);
		}

		public void AddListener(LuaFunction call)
		{
			// Lua listeners receive the toggle event only, not the click event.
			_onToggle.AddListener(call.Cast<Action<string,bool>>());
		}

		public void RemoveListener(LuaFunction call)
		{
			_onToggle.RemoveListener(call.Cast<Action<string,bool>>());
		}

		void IUIClickable.ManualInvoke()
		{

			// Flips the state; the toggle event fires only when a toggle is bound, while the click
			// event always fires.
			_selected = !_selected;

			if( _trigger)
			{
				_trigger.isOn = _selected;
				_onToggle.Invoke(name,_selected);
			}

			_click.Invoke(name);
		}

		protected override void OnDestroy()
		{
			Set(null);

			RemoveAllListeners();
			base.OnDestroy();
		}

		void IValueField<bool>.SetValue (bool val)
	    {

            selected = val;

        }

        bool IValueField<bool>.GetValue ()
	    {
            return selected;
	    }
    }
}
