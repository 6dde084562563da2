/*
 * Holds the data list, selection state and item cache shared by data-bound list panes. A
 * DataProvider stores the data and a DataSelection tracks what is selected. renderHash maps each
 * data object to the item drawn for it, and subclasses build those items through CreateItem. Data
 * and selection changes only set invalidation flags, so subclasses redraw later, and selection
 * changes are announced through a string event carrying the pane's name. The item cache is
 * disposed and emptied whenever styles are redrawn or children are cleared.
 */
using pure.ui;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using pure.database;
using pure.utils.events;
using pure.utils.debug;
using pure.utils.task;

namespace game.ui
{
	public abstract class ItemPaneCore : UICore, IValueField<int>
	{
		[SerializeField] private bool _selectable = true;

		public bool selectable
		{
			get { return _selectable; }
			set
			{
				// Only a real change is pushed into the selection and re-evaluated, so repeated
				// assignments of the same value do nothing.
				if (_selectable != value)
				{
					_selectable             = value;
					_selection.selectable   = value;
					_selection.UpdateStatus(this);
				}
			}
		}

		[SerializeField] private bool _allowMultipleSelection;

		public bool allowMultipleSelecton
		{
			get { return _allowMultipleSelection; }
			set
			{
				if (_allowMultipleSelection != value)
				{
					_allowMultipleSelection               = value;
					_selection.allowMultipleSelection     = value;
					_selection.UpdateStatus(this);
				}
			}
		}

		private DataSelection _selection = new DataSelection();

		/// <summary>
		/// Keyed by the data object itself, so equal data entries share one item; emptied by
		/// clear_render_hash after each item is disposed.
		/// </summary>
		[NonSerialized]
		protected Dictionary<object, ISelectableItem> renderHash = new Dictionary<object, ISelectableItem>();

		protected DataSelection selection
		{
			get { return _selection; }
		}

		/// <summary>
		/// Starts with three placeholder entries until SetDataList replaces them.
		/// </summary>
		protected DataProvider dataProvider = new DataProvider(new object[]
		{
			new DataPaneTestData(), new DataPaneTestData(), new DataPaneTestData()
		});

		public int length
		{
			get { return dataProvider.Count; }
		}

		public int selectedIndex
		{
			get
			{
				if (_selection == null)
				{
					return -1;
				}

				return _selection.GetSelectionIndex(dataProvider);
			}
			set
			{
				if (_selection != null)
				{
					_selection.SetSelectionIndex(dataProvider, value);
					Invalidate(InvalidateType.Select);
				}
			}
		}

		public object selectedData
		{
			get { return _selection?.selectedData; }
			set
			{
				if (_selection != null && _selection.selectedData != value)
				{
					_selection.selectedData = value;
					Invalidate(InvalidateType.Select);
				}
			}
		}

		public object[] selectedDatas
		{
			get
			{
				if (_selection == null)
				{
					return ZeroBuffer<object>.Buffer;
				}

				return _selection.selectedDatas;
			}
		}

		protected abstract ISelectableItem CreateItem(object data);
		
		/// <summary>
		/// Unity writes serialized fields directly, without running the property setters, so the
		/// flags are copied into the selection here before it is re-evaluated.
		/// </summary>
		protected override void OnEnable()
		{
			base.OnEnable();
			_selection.allowMultipleSelection = _allowMultipleSelection;
			_selection.selectable             = selectable;
			_selection.UpdateStatus(null);
		}

		protected void ClearSelection()
		{
			if (_selection != null)
			{
				_selection.ClearSelection();
			}
		}

		public ISelectableItem DataToItem(object data)
		{
			// Returns the cached item or asks the subclass to build one, without checking that the
			// data is in the provider.
			if (!renderHash.TryGetValue(data, out var item))
			{
				return CreateItem(data);
			}

			return item;
		}

		public ISelectableItem GetItemAt(int index)
		{
			var data = GetReferenceDataAt(index);
			// A ReferenceNull entry is not null here, so it still gets an item; only an
			// out-of-range index gives null.
			if (data == null)
			{
				return null;
			}

			return DataToItem(data);
		}

		public ISelectableItem[] GetRenderItems()
		{
			return renderHash.Values.ToArray();
		}

		public object GetDataAt(int index)
		{
			var o = GetReferenceDataAt(index);
			// ReferenceNull placeholders in the list are reported to callers as null.
			if (o is ReferenceNull)
			{
				return null;
			}

			return o;
		}

		private object GetReferenceDataAt(int index)
		{
			if (dataProvider != null && index >= 0 && index < dataProvider.Count)
			{
				return dataProvider[index];
			}

			return null;
		}

		public bool IsSelected(object data)
		{
			return _selection != null && _selection.IsSelected(data);
		}

		public bool Contains(object data)
		{
			return dataProvider != null && dataProvider.Contains(data);
		}

		protected void SetDataList(IList<object> providers)
		{
			dataProvider.SetData(providers);
			Invalidate(InvalidateType.Data);
		}

		protected void UpdateSelection()
		{
			// With neither single nor multiple selection enabled, the items' selected flags are
			// left as they are.
			if (_selection == null || (!_selection.allowMultipleSelection && !_selection.selectable))
			{
				return;
			}

			foreach (var o in renderHash.Values)
			{
				// Items that are not selectable always show as unselected, even when their data is
				// in the selection.
				o.selected = o.selectable && _selection.IsSelected(o.referenceObject);
			}
		}

		protected int GetDataIndex(object data)
		{
			return dataProvider.GetDataIndex(data);
		}

		private void clear_render_hash()
		{
			// Dispose errors are logged rather than rethrown, and the finally empties the hash
			// either way.
			try
			{
				foreach (var item in renderHash.Values)
				{
					item.Dispose();
				}
			}
			catch (Exception e)
			{
				GlobalLogger.Error(e);
			}
			finally
			{
				renderHash.Clear();
			}
		}

		protected override void DrawStyle()
		{
			clear_render_hash();
			ClearChildren();
		}

		public abstract void AddListener(XLua.LuaFunction call);
		public abstract void RemoveListener(XLua.LuaFunction call);

		private readonly SimpleEvent<string> _changeEvent = new SimpleEvent<string>();

		public void AddListener(Action<string> action)
		{
			_changeEvent.AddListener(action);
		}

		public void RemoveListener(Action<string> action)
		{
			_changeEvent.RemoveListener(action);
		}

		public virtual void RemoveAllListeners()
		{
			_changeEvent.RemoveAllListeners();
		}

		protected void InvokeSelectionChangeEvent()
		{
			// Listeners receive the GameObject name, so one handler can tell several panes apart.
			_changeEvent.Invoke(name);
		}

		protected override void ClearChildren()
		{
			clear_render_hash();
			base.ClearChildren();
		}

		protected void DrawLayout()
		{
			foreach (var item in renderHash.Values)
			{
				// Dirty items are fully refreshed (index, cell, position) the next time a subclass
				// renders them.
				item.MarkDirty();
			}
		}

		protected virtual bool CalcViewportRect(out Rect clipping)
		{
			// Returning false means no clipping rectangle; the flag and rect are both passed to
			// the layout's visibility test.
			clipping = Rect.zero;
			return false;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			if (_selection != null)
			{
				// Disabling drops the selection, so a re-enabled pane starts with nothing
				// selected.
				_selection.ClearSelection();
			}
		}

		protected override void OnDestroy()
		{
			RemoveAllListeners();
			dataProvider.SetData(null);
			base.OnDestroy();
		}

		public void SetValue(int val)
		{
			// The int value interface maps onto selectedIndex, so SetValue also invalidates the
			// selection.
			selectedIndex = val;
		}

		public int GetValue()
		{
			return selectedIndex;
		}
	}
}
