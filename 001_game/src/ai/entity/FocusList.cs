/*
 * Holds the entities that self is focused on. CleanUp empties the set while self is on Safe
 * terrain, and otherwise drops inactive, disposing, dead, returning or non-enemy entities.
 */
using System.Collections.Generic;
using game.mono.data;
using pure.stateMachine;

namespace game.ai.entity
{
	public class FocusList
	{
		internal EntityType type;
		internal IModelEntity self;

		public readonly HashSet<IModelEntity> entities = new();

		internal void CleanUp()
		{
			if ((self.terrain & TerrainLayer.Safe) != 0)
			{
				entities.Clear();
				return;
			}
			entities.RemoveWhere(o =>
				!o.active || o.willDispose ||
				o.mode == ActionMode.Dead ||
				o.mode == ActionMode.Back || (self.GetRelationTo(o) & Relation.Enemy) == 0);
		}
	}
}
