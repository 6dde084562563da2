/*
 * Describes a list of data objects whose selection can be read or set either by item or by index,
 * and which dispatches ListEvent values under string keys.
 */
using pure.ui;
using pure.utils.events;
using System.Collections.Generic;

namespace game.ui
{
	public interface IDataList : IEventDispatcher<string, ListEvent>, ILuaEvent
	{
        //=========================================================== 数据列表
		object selectedData { get; set; }
		int selectedIndex { get; set; }

		bool selectable { get; }

		int length { get; }

		void SetList(IList<object> value);
		object GetDataAt(int index);
	}
}
