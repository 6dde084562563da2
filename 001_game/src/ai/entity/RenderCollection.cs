using System.Collections.Generic;
using UnityEngine;

namespace game.ai.entity
{
	/// <summary>
	/// The render slots of an entity per child renderer, keyed by the hash of the renderer's name
	/// (RoleBone.Main for the main one). Each holds a main slot and the aux slots keyed by bone.
	/// </summary>
	public class RenderCollection
	{
		public class Collection
		{
			public RenderSlot main;
			private readonly List<int> _bones = new List<int>();
			private readonly List<RenderSlot> _slots = new List<RenderSlot>();

			public int Count => _bones.Count;

			public RenderSlot this[int bone]
			{
				get
				{
					var i = _bones.IndexOf(bone);
					return i < 0 ? default(RenderSlot) : _slots[i];
				}
				set
				{
					var i = _bones.IndexOf(bone);
					if (i < 0)
					{
						_bones.Add(bone);
						_slots.Add(value);
					}
					else
					{
						_slots[i] = value;
					}
				}
			}

			public void Get(int index, out int bone, out RenderSlot value)
			{
				bone = _bones[index];
				value = _slots[index];
			}
		}

		private readonly Dictionary<int, Collection> _map = new Dictionary<int, Collection>();

		/// <summary>
		/// Where the entity is drawn; the camera focuses there.
		/// </summary>
		public Vector3 renderPos { get; set; }

		public static int StringToInt(string name)
		{
			return RoleBone.Hash(name);
		}

		public Collection this[int name]
		{
			get
			{
				if (!_map.TryGetValue(name, out var c))
				{
					c = new Collection();
					_map.Add(name, c);
				}
				return c;
			}
		}

		public Collection Add(string name)
		{
			return this[StringToInt(name)];
		}
	}
}
