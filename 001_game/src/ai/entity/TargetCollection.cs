using System.Collections.Generic;

namespace game.ai.entity
{
	/// <summary>
	/// One target slot per TargetType, and the focus lists the focus switcher keeps per entity type.
	/// Setting Current keeps the previous one, which Back brings back.
	/// </summary>
	public class TargetCollection
	{
		/// <summary>
		/// A target and the time it was set. The default value is the empty slot (id 0). Compares
		/// with ids and entities, and is true while it holds an entity that is not disposed.
		/// </summary>
		public struct Slot
		{
			public readonly IModelEntity entity;
			public readonly long id;
			public readonly double time;

			internal Slot(IModelEntity en, double now)
			{
				entity = en;
				id = en?.id ?? 0;
				time = now;
			}

			public static implicit operator long(Slot slot) => slot.id;

			public static implicit operator bool(Slot slot) => slot.entity != null && !slot.entity.isDisposed;

			public static bool operator ==(Slot slot, IModelEntity en) => ReferenceEquals(slot.entity, en);

			public static bool operator !=(Slot slot, IModelEntity en) => !ReferenceEquals(slot.entity, en);

			public override bool Equals(object obj) => obj is Slot s && s.id == id && ReferenceEquals(s.entity, entity);

			public override int GetHashCode() => id.GetHashCode();
		}

		private readonly IModelEntity _owner;
		private readonly Slot[] _slots = new Slot[5];
		private Slot _prevCurrent;
		private readonly Dictionary<EntityType, FocusList> _focus = new Dictionary<EntityType, FocusList>();

		public bool oneFocus { get; set; }

		public TargetCollection(IModelEntity owner)
		{
			_owner = owner;
		}

		public IModelEntity Get(TargetType type)
		{
			return _slots[(int) type].entity;
		}

		public Slot GetSlot(TargetType type)
		{
			return _slots[(int) type];
		}

		public TargetCollection Set(TargetType type, IModelEntity target, double now = 0)
		{
			SetSlot(type, new Slot(target, now));
			return this;
		}

		public void SetSlot(TargetType type, Slot slot)
		{
			var i = (int) type;
			if (type == TargetType.Current && _slots[i].entity != slot.entity)
				_prevCurrent = _slots[i];
			_slots[i] = slot;
		}

		/// <summary>
		/// Brings back the Current target that was replaced last, if it is still alive; otherwise
		/// Current is cleared.
		/// </summary>
		public void Back()
		{
			var prev = _prevCurrent;
			_prevCurrent = default(Slot);
			var en = prev.entity;
			_slots[(int) TargetType.Current] = en != null && !en.isDisposed && !en.willDispose && en.active
				? prev
				: default(Slot);
		}

		public TargetCollection Clear()
		{
			for (var i = 0; i < _slots.Length; i++)
				_slots[i] = default(Slot);
			_prevCurrent = default(Slot);
			foreach (var list in _focus.Values)
				list.entities.Clear();
			return this;
		}

		public FocusList GetFocusList(EntityType type)
		{
			if (!_focus.TryGetValue(type, out var list))
			{
				list = new FocusList {type = type, self = _owner};
				_focus.Add(type, list);
			}
			return list;
		}

		public void PurgeFocusList()
		{
			foreach (var list in _focus.Values)
				list.CleanUp();
		}
	}
}
