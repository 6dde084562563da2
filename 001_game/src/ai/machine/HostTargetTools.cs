/*
 * Helpers that pick and check the host's focus target. FindFocus queries the scene's area index
 * with a square around the host whose half-side is the sight range. It filters the candidates
 * through aio_filter and returns the closest by squared distance. IsValidFocus and RemoveIfBad
 * keep the HostFocus slot limited to active enemies within range.
 */
using game.ai.entity;
using game.manager;
using game.mono;
using game.mono.data;
using game.physic;
using pure.utils.mathTools;
using UnityEngine;
using pure.behavior;

namespace game.ai.machine
{
	public static class HostTargetTools
	{
		public static IModelEntity FindFocus( IModelEntity self
			,Relation relation
			,EntityType entityType
			,NpcType npctype
			) {
			var aoi = SceneCenter.aoi;
			if (null == aoi) { return null; }
			// A host in Dead, InActivate, Plot or ExecuteSelected mode finds no focus.
			switch(self.mode) {
				case ActionMode.Dead:
				case ActionMode.InActivate:
				case ActionMode.Plot:
				case ActionMode.ExecuteSelected:
					return null;
			}
			var sight = self.GetAttach<game.ai.auxliliary.Aux_Sense>();
			if (null==sight) {
				return null;
			}
			using (var _list = default( pure.utils.memory.RecycleListVO<IModelEntity> )) {
				var list = _list.list;
				Rect rect = new Rect();
				// For sight range 5 and a host at (10,20), the rect spans (5,15) to (15,25); it is
				// only a coarse bound, and the real sight test comes later in the filter.
				var size = Vector2.one * sight.range;
				rect.position = self.position.ToVec2() - size;
				rect.size = size * 2;
				var pos = self.position;

				aio_filter filter = new aio_filter {
					me = self,
					sight = sight.sight,
					entityType = entityType,
					npcType = npctype,
					relation = relation,
				};
				
				aoi.GetObjectInArea<IModelEntity,aio_filter>( in rect, list, filter );

				// Ties keep the earlier candidate, since only a strictly smaller distance replaces
				// it; an empty list returns null.
				var smallest = float.PositiveInfinity;
				IModelEntity target = null;
				for (int i = 0; i < list.Count; i++) {
					var m = list[i];
					var delta = m.position - pos;
					float sqrMagnitude = delta.sqrMagnitude;
					if (sqrMagnitude < smallest) {
						smallest = sqrMagnitude;
						target = m;
					}
				}
				return target;
			}
		}
		public static IModelEntity FindFocus( IModelEntity self, Relation relation, EntityType entityType ) {
			return FindFocus( self, relation, entityType,NpcType.Npc );
		}
		public static IModelEntity FindFocus( IModelEntity self, Relation relation ) {
			// The shorter overloads default to NPC type Npc, then to both players and NPCs, and
			// finally to the enemy relation.
			return FindFocus( self, relation, EntityType.Player | EntityType.Npc,NpcType.Npc );
		}
		public static IModelEntity FindFocus( IModelEntity self ) {
			return FindFocus( self, Relation.Enemy );
		}
		
		struct aio_filter : IAOIPredicator<IModelEntity> {
			internal IModelEntity me;
			internal game.mono.range.SightData sight;
			internal EntityType entityType;
			internal NpcType npcType;
			internal Relation relation;
			/// <summary>
			/// Cheap checks run first and the sight test runs last. The NPC type filter only
			/// applies to NPC candidates, so players always pass it.
			/// </summary>
			public bool Check( IModelEntity e ) {
				if (e == null) {
					return false;
				}
				if (e == me) {
					return false;
				}
				if (!e.active) {
					return false;
				}
				var _entityType = e.entityType;
				if ((_entityType&entityType) == EntityType.None) {
					return false;
				}
				if (!e.focusable) {
					return false;
				}
				if ((_entityType & EntityType.Npc) != EntityType.None && ((e.npcType & npcType) == NpcType.None)) {
					return false;
				}
				switch(e.mode) {
				case ActionMode.Dead:
					case ActionMode.InActivate:
					case ActionMode.Plot:
						return false;
				}
				if ((me.GetRelationTo( e ) & relation) == Relation.None) {
					return false;
				}
				
				return sight.InSight( me, e, game.mono.range.SightWork.CanSee );
			}
		}

		public static bool IsValidFocus(IModelEntity self, IModelEntity target) {
			const float k_limit = 8f;
			if (null == target || !target.active) {
				return false;
			}
			if (self.GetRelationTo(target) != Relation.Enemy) {
				return false;
			}
			var dis = self.DistanceTo(target);
			var setting = SceneCenter.autoSetting;
			// Without a scene auto setting the range limit falls back to 8 units, and the distance
			// must be strictly less than the limit.
			var limit = setting ? setting.maxFocusRange : k_limit;
			return dis < limit;
		}

		public static void RemoveIfBad(IModelEntity self) {
			var target = self.targets.Get( TargetType.HostFocus );
			if (null != target) {
				if (!IsValidFocus(self, target)) {
					self.targets.Set( TargetType.HostFocus, null );
				}
			}
		}
	}
}
