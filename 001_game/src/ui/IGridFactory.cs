/*
 * Creates selectable items for a data pane from data and index, then releases them.
 */
using pure.lua;
using UnityEngine;

namespace game.ui
{
    public interface IGridFactory
	{
		IDataPane pane { get; set; }
		ISelectableItem CreateInstance(object data, int index);
		void Dispose();
	}
}
