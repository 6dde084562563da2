/*
 * Releases targets the entity has moved too far from on every update, and always returns Failure.
 * An inactive Current target is cleared. A too-far Current target is also cleared unless it is an
 * NPC, in which case IdleSelected is only reset to Idle. HostFocus is cleared when it is inactive,
 * not an enemy, or too far.
 */
using game.ai.auxliliary;
using game.ai.entity;
using game.manager;
using game.mono.data;
using game.physic;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.utils.mathTools;
using UnityEngine;

namespace game.ai.machine {
	[CpxAction("ai:farwayTarget")]
	public class HostAct_FarawayTarget : CpxAction {
		public float distance;

		protected override void OnStart (CpxInput input, CpxOutput output) {
			GetContext<RpxZero>(input).status = CompStatus.RUNING;
		}

		static void clear_target (IModelEntity model, TargetType t) {
			model.targets.Set(t, null);
		}

		/// <summary>
		/// A target is never too far while inside its own nearby range. Otherwise distance is
		/// measured in 2D to its side-position attachment if it has one, else through DistanceTo.
		/// Example: with distance 8 and a target 8 away this returns true, because the test is
		/// &gt;=.
		/// </summary>
		bool is_too_far (IMovable model, IModelEntity en, bool placeSetting) {
			if (en.nearbyData != null && en.nearbyData.range.InRange(model.position, en.position))
				return false;

			var host = en.GetAttach<IAuxSidePosition>();
			var dist = (host == null ? en.DistanceTo(model) : (model.position - host.position).ToVec2().magnitude);
			var dc = distance;
			// For HostFocus, the scene's auto setting max focus range replaces distance when that
			// setting exists.
			if (placeSetting && SceneCenter.autoSetting)
				dc = SceneCenter.autoSetting.maxFocusRange;
			return dist >= dc;
		}

		void check_current (IModelEntity self) {
			var curSpot = self.targets.Get(TargetType.Current);
			if (curSpot == null) return;
			if (!curSpot.active) {
				clear_target(self, TargetType.Current);
				return;
			}

			if (!is_too_far(self, curSpot, false)) return;
			if ((curSpot.entityType & EntityType.Npc) != 0) {
				if (curSpot.mode == ActionMode.IdleSelected) {
					curSpot.mode = ActionMode.Idle;
				}
			} else
				clear_target(self, TargetType.Current);
		}

		void check_focus (IModelEntity self) {
			var hostFocus = self.targets.Get(TargetType.HostFocus);
			if (hostFocus != null) {
				if (!hostFocus.active) {
					clear_target(self, TargetType.HostFocus);
				} else if (self.GetRelationTo(hostFocus) != Relation.Enemy) {
					clear_target(self, TargetType.HostFocus);
				} else if (is_too_far(self, hostFocus, true))
					clear_target(self, TargetType.HostFocus);
			}
		}

		protected override BehaviorStatus OnUpdate (CpxInput input, CpxOutput output) {
			var self = input.GetEntity<IModelEntity>();
			check_current(self);
			check_focus(self);

			return BehaviorStatus.Failure;
		}
	}
}
