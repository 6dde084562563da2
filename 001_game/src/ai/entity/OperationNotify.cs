using System.Collections.Generic;
using game.lua;

namespace game.ai.entity
{
	/// <summary>
	/// Hands an entity's operations of this frame to the scripts. The list goes every frame that
	/// holds an operation, and once more on the frame its operations end; send is true when the
	/// list differs from the one handed on the frame before.
	/// </summary>
	public class OperationNotify
	{
		private List<OperationVO> _list = new List<OperationVO>();
		private List<OperationVO> _prev = new List<OperationVO>();

		public void Flush(IModelEntity entity)
		{
			if (entity == null || entity.isDisposed)
				return;
			_list.Clear();
			var operation = entity.operation;
			for (var i = 0; i < OperationVO.SIZE; i++)
			{
				if (operation.TryGet(i, out var vo))
					_list.Add(vo);
			}
			var changed = !same(_list, _prev);
			if (_list.Count == 0 && !changed)
				return;
			BridgeNotify.NotifyOperation(_list, changed);
			var t = _prev;
			_prev = _list;
			_list = t;
		}

		private static bool same(List<OperationVO> a, List<OperationVO> b)
		{
			if (a.Count != b.Count)
				return false;
			for (var i = 0; i < a.Count; i++)
			{
				var x = a[i];
				var y = b[i];
				if (x.opcode != y.opcode || x.io != y.io || x.slot != y.slot || x.slotSet != y.slotSet ||
				    x.opsource != y.opsource || x.world != y.world)
					return false;
			}
			return true;
		}
	}
}
