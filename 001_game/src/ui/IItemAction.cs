/*
 * Defines the callbacks that a list item hands its work to: drawing, init and removal, clicks,
 * selection, drag and drop, fading and size checks. Each callback receives the item together with
 * its data or drag state.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using game.ai.entity;

using pure.utils.events;
using pure.utils.tween;
using pure.lua;
using pure.ui;
using pure.scene;
using pure.utils;

namespace game.ui
{
	public interface IItemAction
	{
		void Draw(ISelectableItem item , object data);
		void OnClick(ISelectableItem item , object data);
		void OnInit(ISelectableItem item , object data);
		void OnRemove(ISelectableItem item , object data);
		bool OnSelectChanged(ISelectableItem item , object data);
		/// <summary>
		/// Receives the fade direction as CellFade_Dll.CellInOut and returns a string for the fade
		/// control.
		/// </summary>
		string GetFadeControl(ISelectableItem item, object data, CellFade_Dll.CellInOut inout);
		bool IsDropAcceptable(ISelectableItem item , DragData d);
		void OnDrop(ISelectableItem item , string n , DragData dropper , DropStatus st);
		void OnDrag(ISelectableItem item , string n , DragData dropper);
		bool IsSizeDirty(ISelectableItem item, object data);
		void OnClosureClick(ISelectableItem item , object data , object call);
		void Dispose();
    }
}
