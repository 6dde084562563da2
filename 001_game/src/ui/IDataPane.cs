/*
 * Joins a data list to how it is drawn. A pane chooses among skinCount skin prefabs, turns data
 * objects into selectable items, and exposes the items it has rendered.
 */
using pure.ui;
using pure.utils.events;
using System;
using Unity.Profiling;
using UnityEngine;

namespace game.ui
{
	public interface IDataPane : IUIChangable, IEventDispatcher<string>, IValueField<object>, IDataList, IPreInstantiatable
	{
		//=========================================================== skin
		int skinCount { get; }
		int skinIndex { get; set; }
		Action OnRender { get; set; }

		//=========================================================== data renderer
		ISelectableItem DataToItem(object data);
		ISelectableItem GetItemAt(int index);
		ISelectableItem[] GetRenderItems();
		GameObject GetSkinAt(int index);
		GameObject GetSkinAt(string name);
		/// <summary>
		/// Items are built by the IGridFactory given here, and OnRender holds a callback.
		/// </summary>
		void SetFactory(IGridFactory val);

		void InvokeListEvent(ListEvent evt);
	}
}
