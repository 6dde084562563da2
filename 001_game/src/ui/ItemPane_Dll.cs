/*
 * Grid-style pane that turns a data list into item views built by a factory and placed by a
 * GridLayoutCore on the same GameObject. SetList stores the data, resets or clears the selection,
 * and drops cached items whose data is gone. Draw then runs staged passes driven by invalidation
 * flags, and each earlier stage also flags the later ones. Items are cached per data object,
 * redrawn only when dirty, and attached or detached according to viewport visibility. Item clicks
 * update the selection, fire the pane's item event and are forwarded to the nearest IDataPane
 * above this one, so nested panes hear their children's clicks.
 */
using pure.lua;
using pure.refactor;
using pure.ui;
using XLua;
using UnityEngine;
using pure.database;
using pure.utils.debug;
using pure.utils.events;
using pure.utils.memory;
using System;
using System.Collections.Generic;
using System.Linq;
using pure.utils.task;
using DataList = System.Collections.Generic.IList<object>;

namespace game.ui
{
	[LuaCallCSharp]
	public abstract class ItemPane_Dll : ItemPaneCore, IDataPane
	{
		[SerializeField] private GameObject[] _skinList = new GameObject[0];
		/// <summary>
		/// Fallback factory, used whenever no factory has been set or a null one is given.
		/// </summary>
		private          IGridFactory         _demoFactory = new GridFactory_Nothing();

		[BlackList]
		public int skinCount
		{
			get
			{
				if (_skinList == null)
				{
					return 0;
				}

				return _skinList.Length;
			}
		}

		public Action OnRender
		{
			get;
			set;
		}

		[BlackList]
		public int skinIndex
		{
			get { return _skinIndex; }
			set { _skinIndex = value; }
		}

		[SerializeField] private int _skinIndex;

		[BlackList]
		GameObject IDataPane.GetSkinAt(int index)
		{
			if (_skinList != null && index >= 0 && index < _skinList.Length)
			{
				return _skinList[index];
			}

			return null;
		}

		/// <summary>
		/// Name lookup returns the first skin whose GameObject name matches.
		/// </summary>
		GameObject IDataPane.GetSkinAt(string sk)
		{
			foreach (var obj in _skinList)
			{
				if (obj.name == sk)
				{
					return obj;
				}
			}

			return null;
		}

		private IGridFactory _factory;
		private GridLayoutCore _layout;

		protected override void OnEnable()
		{
			base.OnEnable();
			// The layout component is looked up once and cached; without it Draw does nothing.
			if (!_layout)
			{
				_layout = GetComponent<GridLayoutCore>();
			}

			ensure_factory();
		}

		private void ensure_factory()
		{
			if (_factory == null)
			{
				_demoFactory.pane = this;
				_factory          = _demoFactory;
			}
		}

		[BlackList]
		public void SetList(DataList value)
		{
			// A null list is treated as empty.
			var val = value ?? ZeroBuffer<object>.Buffer;

			SetDataList(val);
			// With data, the selection is reconciled with the new list and the change event fires
			// only if ResetSelection reports a change; an empty list always clears the selection
			// and fires the event.
			if (dataProvider.Count > 0)
			{
				reset_selection();
			}
			else
			{
				ClearSelection();
				Invalidate(InvalidateType.Select);
				InvokeSelectionChangeEvent();
			}

			// Runs after the new data is in place, because it keeps only items whose data
			// GetDataIndex still finds.
			clear_item_list();
			Invalidate(InvalidateType.Data);
		}

		public void SetList(LuaTable value)
		{
			// A table that tests false clears the list; otherwise it is converted to an object
			// array.
			if (value)
			{
				var datalist = value.Cast<object[]>();
				SetList(datalist);
			}
			else
			{
				SetList((DataList) null);
			}
		}

		protected override void Draw()
		{
			// Reassigned on every draw so the current factory always points at this pane.
			_factory.pane = this;
			if (_layout)
			{
				if (IsInvalidate(InvalidateType.Style))
				{
					DrawStyle();
					Invalidate(InvalidateType.Size, false);
					Invalidate(InvalidateType.Select, false);
					Invalidate(InvalidateType.Data, false);
					Invalidate(InvalidateType.Render, false);
				}

				if (IsInvalidate(InvalidateType.Size))
				{
					DrawLayout();
					Invalidate(InvalidateType.State, false);
					Invalidate(InvalidateType.Data, false);
					Invalidate(InvalidateType.Render, false);
				}

				if (IsInvalidate(InvalidateType.Data))
				{
					_layout.SetDirty();
					render_datas();
					Invalidate(InvalidateType.State, false);
					Invalidate(InvalidateType.Render, false);
				}

				if (IsInvalidate(InvalidateType.State))
				{
					update_render_status();
					Invalidate(InvalidateType.Render, false);
				}

				if (IsInvalidate(InvalidateType.Select))
				{
					UpdateSelection();
					Invalidate(InvalidateType.Render, false);
				}

				if (IsInvalidate(InvalidateType.Render))
				{
					OnRender?.Invoke();
				}
			}
		}

		private void reset_selection()
		{
			// The change event and invalidation follow ResetSelection's result, so an unchanged
			// selection stays silent.
			if (selection != null && selection.ResetSelection(dataProvider))
			{
				Invalidate(InvalidateType.Select);
				InvokeSelectionChangeEvent();
			}
		}

		private void render_datas()
		{
			// Only items the layout reports as visible within the clip rectangle are created or
			// redrawn.
			var b = CalcViewportRect(out var clip);

			for (int i = 0, length = dataProvider.Count; i < length; i++)
			{
				if (_layout.CalcItemVisible(dataProvider[i], i, clip, b))
				{
					render_item(dataProvider[i], i);
				}
			}
		}

		private void update_render_status()
		{
			// Unlike render_datas, this also detaches cached items that have left the view; they
			// stay in renderHash so they can be reattached later.
			var b = CalcViewportRect(out var clip);
			for (int i = 0, length = dataProvider.Count; i < length; i++)
			{
				ISelectableItem item;
				if (_layout.CalcItemVisible(dataProvider[i], i, clip, b))
				{
					item = render_item(dataProvider[i], i);
					item?.AddToParent(rectTransform);
				}
				else if (renderHash.TryGetValue(dataProvider[i], out item))
				{
					item.RemoveFromParent(false);
				}
			}
		}

		private ISelectableItem render_item(object data, int index)
		{
			if (renderHash.TryGetValue(data, out var item))
			{
				// A cached item skips all work unless it is dirty. A dirty item has its index,
				// grid cell, selectable and selected flags refreshed, then is reparented,
				// positioned and drawn.
				if (item.isDirty)
				{
					item.index = index;

					_layout.CalcColumnRow(item, index);

					item.selectable = selectable || allowMultipleSelecton;
					item.selected   = selection.IsSelected(data);

					item.AddToParent(rectTransform);
					_layout.Position(item);

					item.DrawNow();
				}
			}
			else
			{
				// New items are parented and positioned during creation but drawn here.
				item = create_and_render_item(data, index);
				item.DrawNow();
			}

			return item;
		}

		private ISelectableItem create_and_render_item(object data, int at)
		{
			var item = create_item(data, at);
			item.layerPolicy = _layout.layerPolicy;
			item.AddToParent(rectTransform);
			_layout.Position(item);
			return item;
		}

		private ISelectableItem create_item(object data, int at)
		{
			// Returns an existing item, so CreateItem never builds a second view for the same
			// data.
			if (renderHash.TryGetValue(data, out var item))
			{
				return item;
			}

			item = _factory.CreateInstance(data, at);

			if (item == null)
			{
				// A factory that returns null stops item creation with an exception.
				throw new Exception(" no Type or Factory  found to create the item");
			}

			item.index = at;
			_layout.CalcColumnRow(item, at);

			item.data       = data;
			item.selectable = selectable || allowMultipleSelecton;
			// The click handler is attached here and detached by clear_item_list when the item's
			// data leaves the list.
			item.eventHandler.AddListener(item_interactive_handler);

			try
			{
				// Data objects are the dictionary keys, so the same object appearing twice makes
				// Add throw. A Lua table key is passed to the Lua Logger module's detail function,
				// and the error is rethrown with this pane's transform path.
				renderHash.Add(data, item);
				return item;
			}
			catch (Exception e)
			{
				if (data is LuaTable)
				{
					LuaManager.Require<LuaTable>("Logger").Get<LuaFunction>("detail").Action(data);
				}

				throw new Exception($"{gameObject.transform.GetFullPath()} key [{data}] conflit", e);
			}
		}

		protected override ISelectableItem CreateItem(object data)
		{
			// GetDataIndex gives -1 for data not in the list, and that index is then stored on the
			// item.
			return create_item(data, GetDataIndex(data));
		}

		private void item_interactive_handler(ListEvent evt)
		{
			// Only action 0 is treated as a click; other item events are ignored here.
			if (evt.action == 0)
			{
				on_item_click(evt);
			}
		}

		private void on_item_click(ListEvent evt)
		{
			var item = evt.item;

			// Items without data never change the selection, but their click is still forwarded.
			if (item.data != null && selection != null && selection.OnItemClick(item))
			{
				Invalidate(InvalidateType.Select);
				InvokeSelectionChangeEvent();
			}

			invoke_clickevent(evt);
		}

		[NonSerialized]
		private readonly SimpleEvent<string, ListEvent> _itemEvent = new SimpleEvent<string, ListEvent>();

		private void invoke_clickevent(ListEvent evt)
		{
			if (_itemEvent != null)
			{
				_itemEvent.Invoke(name, evt);
			}

			var parent = transform.parent;
			if (parent)
			{
				// The search starts at the parent, so this pane does not receive its own event
				// again; the pane that receives it forwards it further up in the same way.
				parent.GetComponentInParent<IDataPane>()?.InvokeListEvent(evt);
			}
		}

		private void clear_item_list()
		{
			// Keys are collected and removed after the loop, because a dictionary cannot be
			// modified while it is being enumerated.
			using (var vo = new RecycleListVO<object>())
			{
				var li = vo.list;
				foreach (var item in renderHash)
				{
					var data = item.Key;
					var obj  = renderHash[data];
					if (GetDataIndex(data) == -1)
					{
						obj.eventHandler.RemoveListener(item_interactive_handler);
						obj.RemoveFromParent(true);
						li.Add(data);
					}
					else
					{
						// Surviving items are marked dirty so the next draw refreshes their index
						// and position.
						obj.MarkDirty();
					}
				}

				for (int i = 0; i < li.Count; i++)
				{
					renderHash.Remove(li[i]);
				}
			}
		}

		void IDataPane.SetFactory(IGridFactory val) { set_factory(val); }

		private void set_factory(IGridFactory val)
		{
			// Setting the current factory again does nothing and keeps the existing items.
			if (Equals(val, _factory))
			{
				return;
			}

			_factory = val ?? _demoFactory;

			// Emptying the list clears the selection and detaches cached items; the loop below
			// then removes anything left, so the new factory creates every item afresh.
			SetList(ZeroBuffer<object>.Buffer);

			_factory.pane = this;
			foreach (var o in renderHash)
			{
				o.Value.RemoveFromParent(true);
			}

			renderHash.Clear();
			Invalidate(InvalidateType.Data);
		}

		void IDataPane.InvokeListEvent(ListEvent evt)
		{
			invoke_clickevent(evt);
		}

		public GameObject[] GetInstantiatePrefabs()
		{
			return _skinList;
		}

		public void AddListener(Action<string, ListEvent> action)
		{
			_itemEvent.AddListener(action);
		}

		public void RemoveListener(Action<string, ListEvent> action)
		{
			_itemEvent.RemoveListener(action);
		}

		public override void RemoveAllListeners()
		{
			base.RemoveAllListeners();
			_itemEvent.RemoveAllListeners();
		}

		public override void AddListener(LuaFunction call)
		{
			_itemEvent.AddListener(call.Cast<Action<string, ListEvent>>());
		}

		public override void RemoveListener(LuaFunction call)
		{
			_itemEvent.RemoveListener(call.Cast<Action<string, ListEvent>>());
		}

		void IValueField<object>.SetValue(object val)
		{
			// The object value interface maps onto selectedData.
			selectedData = val;
		}

		object IValueField<object>.GetValue()
		{
			return selectedData;
		}

		protected override void OnDestroy()
		{
			// The base teardown clears listeners and data first. The current factory, which may be
			// the fallback one, is then disposed.
			base.OnDestroy();
			if (_factory != null)
			{
				_factory.Dispose();
				_factory = null;
			}

			_itemEvent.RemoveAllListeners();
		}
	}
}
