using System.Collections.Generic;
using game.ai.auxliliary;
using game.ai.personality;
using game.lua;

namespace game.ai.entity
{
	/// <summary>
	/// The entity's property values by id. Property buffs override (the latest added first); other
	/// values are kept locally, and one not yet known is read from Lua once and kept until Clear
	/// invalidates the local copies.
	/// </summary>
	public class PropertyCollection
	{
		private IModelEntity _entity;
		private readonly Dictionary<int, float> _values = new Dictionary<int, float>();
		private readonly List<AuxBuff_Properites> _buffs = new List<AuxBuff_Properites>();

		public PropertyCollection Set(IModelEntity entity)
		{
			_entity = entity;
			return this;
		}

		public void Set(NpcPropertyUnit[] list)
		{
			if (list == null) return;
			foreach (var unit in list)
			{
				_values[unit.field] = unit.value;
			}
		}

		public void Set(int property, float val)
		{
			_values[property] = val;
		}

		public float Get(int property)
		{
			for (var i = _buffs.Count - 1; i >= 0; i--)
			{
				if (_buffs[i].TryGet(property, out var b))
					return b;
			}

			if (_values.TryGetValue(property, out var v))
				return v;
			if (_entity == null)
				return 0;
			v = BridgeCallLua.GetProperty(_entity.id, property);
			_values[property] = v;
			return v;
		}

		public void Clear()
		{
			_values.Clear();
		}

		public void Add(AuxBuff_Properites buff)
		{
			_buffs.Add(buff);
		}

		public void Remove(AuxBuff_Properites buff)
		{
			_buffs.Remove(buff);
		}
	}
}
