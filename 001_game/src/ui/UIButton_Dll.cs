/*
 * Turns a child PButton_Dll's click into a string event that carries this object's name, filtered
 * by the interactiveType status mask, with listener overloads for C# delegates and XLua functions.
 * A Style draw rebinds the trigger. The base class then reads the trigger's text and image
 * components through the overridden getters.
 */
using System;
using pure;
using pure.ui;
using UnityEngine;
using UnityEngine.UI;
using XLua;
using pure.refactor;
using pure.lang;
using pure.utils.events;
using pure.utils.input;


namespace game.ui
{
	public abstract class UIButton_Dll : UIButtonCore ,IUIClickable,IEventDispatcher<string>,ILuaEvent
	{
		private PButton_Dll _trigger;
		private SimpleEvent<string> _events = new SimpleEvent<string>(); 
		[BlackList]
		[EnumFlag]
		public ButtonStatus interactiveType=ButtonStatus.Release;
		public bool autoSize;
		private DrivenRectTransformTracker _track;
		protected override void DrawStyle()
		{
			
			// Detached before the base style draw and reattached afterwards, so a replaced child
			// never keeps this handler.
			set_trigger(null);
			base.DrawStyle();
			
			set_trigger(GetComponentInChildren<PButton_Dll>());

			// Releases the previous size drive; with autoSize on, the prefab's rect size is copied
			// and SizeDelta is registered as driven.
			_track.Clear();

			if (autoSize)
			{
				var rect = prefab.GetComponent<RectTransform>().rect;
				Vector2 size = rect.size;
				
				rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size[0]);
				rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size[1]);
				_track.Add(prefab , rectTransform , DrivenTransformProperties.SizeDelta);
			}
			
		}

		protected override TextBase GetTextField()
		{
			return _trigger ? _trigger.text : null;
		}

		protected override LangImage_Dll GetLangImage()
		{
			return _trigger ? _trigger.lang : null;
		}

		

		private void set_trigger(PButton_Dll value)
		{

			if (_trigger)
			{
				_trigger.click.RemoveListener(on_click);
			}
			_trigger = value;
			if (_trigger)
			{
				_trigger.click.AddListener(on_click);

			
			}
		}

		private void on_click(ButtonStatus status)
		{
			
			// Raised only while active and when the status bit is in the mask; for example, a
			// Release click is ignored if interactiveType lacks Release.
			if (this.IsActive() && (interactiveType & status) != 0)
			{
				_events.Invoke(name);
			
			}
		}

		public void AddListener(Action<string> action)
		{

			_events.AddListener(action);
		}

		public void RemoveListener(Action<string> action)
		{

			_events.RemoveListener(action);
		}

		public void RemoveAllListeners()
		{
			_events.RemoveAllListeners();
		}

		public void AddListener(LuaFunction call)
		{

			_events.AddListener(call.Cast<Action<string>>());
		}

		public void RemoveListener(LuaFunction call)
		{
			_events.RemoveListener(call.Cast<Action<string>>());
		}

		void IUIClickable.ManualInvoke()
		{

			// Fires the event directly, skipping the active and status checks.
			_events.Invoke(name);
		}

		protected override void OnDestroy()
		{
			set_trigger(null);
			RemoveAllListeners();
			base.OnDestroy();
		}
    }
}
