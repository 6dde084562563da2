/*
 * Lists the item callbacks that Lua code implements. Each receives the item, its data and its
 * index, plus a grid column and row or a status value.
 */
using XLua;

namespace game.ui
{
	public interface ILuaItem
	{
		void draw (ISelectableItem item , object data , int index , int col , int row);
		void onDrag (ISelectableItem item, object data, int index, int status);
		void onDrop (ISelectableItem item, object data, int index, ISelectableItem droper, object dropData, int status);
		/// <summary>
		/// Receives the dragging item's handler and drag data, and returns whether this item
		/// accepts the drop.
		/// </summary>
		bool dropable (ISelectableItem item, object data, ILuaItem dragger, object dragData);
		void onInit (ISelectableItem item, object data, int index, int col, int row);
		void onRemove (ISelectableItem item, object data, int index, int col, int row);
		void onSelectChange (ISelectableItem item, object data, bool selected);
		void onClick (ISelectableItem item, object data, int index, int col, int row);

		//===================================================
		[BlackList]
		void Dispose();
	}
}
