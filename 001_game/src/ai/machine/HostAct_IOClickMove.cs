/*
 * Drives host movement from Move operations, and the operation source captured on start picks one
 * of two paths. UI moves only follow holds: the first held update sets MOVE_MODE to Shift, each
 * held update writes the destination to the blackboard, and releasing restores Normal. Scene moves
 * treat holds the same way, but on a press they raycast under the mouse. They then either
 * click-move to the point or change targets: an enemy becomes HostFocus, and an allied non-pet NPC
 * becomes the Current target with Interact mode.
 */
using game.ai.entity;
using game.manager;
using game.mono.data;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.utils.mathTools;
using pure.utils.input;
using UnityEngine;

namespace game.ai.machine {
	[CpxAction("hioClickMove", pure.assetdb.ScriptUsage.Animation)]
	public class HostAct_IOClickMove : CpxAction {
		public EntityType clickTargetType;

		sealed class Context : RpxContext {
			internal bool moving;
			/// <summary>
			/// Set on start only when a Move operation is present.
			/// </summary>
			internal OperationSource opsource;
		}

		void move_next (Context ctx, IModelEntity self, CpxInput input) {
			var holding = self.operation.TryGet(OperationCode.Move, out var op) && (op.io & IOAction.Hold) != 0;
			if (holding) {
				if (!ctx.moving)
					input.GetParam().SetInt(AIMachineParameter.MOVE_MODE, (int)MoveMode.Shift);

				input.blackboard.Set(AIMachineParameter.BB_DESTINY, op.world);

			} else {
				if (ctx.moving)
					input.GetParam().SetInt(AIMachineParameter.MOVE_MODE, (int)MoveMode.Normal);
			}
			ctx.moving = holding;
		}

		static bool is_interactive (IModelEntity self, IModelEntity target) {
			// A player counts as interactive only when hostile; other entities use their
			// interactive flag.
			if ((target.entityType & EntityType.Player) != 0)
				return self.GetRelationTo(target) == Relation.Enemy;

			return target.interactive;
		}

		static IModelEntity raycast_undermouse (IModelEntity self) {
			// A pointer over UI gives no hit.
			if (SceneIO.IsOverUI())
				return null;

			var pos = (Vector2)Input.mousePosition;
			var cm = SceneCenter.mainCamera;
			// Returns with no hit when there is no camera or the projection holds NaN, since no
			// usable screen ray can be built.
			if (!cm || cm.projectionMatrix.IsNaN()) return null;

			// Takes the first hit in RaycastAll's array, which Unity does not sort by distance,
			// that is an entity other than the follow target and passes is_interactive.
			var rs = Physics.RaycastAll(cm.ScreenPointToRay(pos), 1000, (1 << 16) | (1 << 15));
			IModelEntity ret = null;
			for (int i = 0; i < rs.Length; i++) {
				var e = rs[i].collider.GetComponentInParent<IEntityRetriver>()?.entity;
				if (e != null && !ReferenceEquals(e, SceneCenter.followTarget) && is_interactive(self, e)) {
					ret = e;
					break;
				}
			}
			return ret;
		}

		static void set_focus (IModelEntity self, IModelEntity target, double now) {
			// Setting the same target again is skipped, so its focus time is kept.
			if (!ReferenceEquals(self.targets.GetSlot(TargetType.HostFocus).entity, target))
				self.targets.Set(TargetType.HostFocus, target, now);
		}

		void move_next_scene (Context ctx, IModelEntity self, CpxInput input) {
			if (!self.operation.TryGet(OperationCode.Move, out var op)) {
				return;
			}

			if ((op.io & IOAction.Hold) != 0) {
				if (!ctx.moving)
					input.GetParam().SetInt(AIMachineParameter.MOVE_MODE, (int) MoveMode.Shift);
				input.blackboard.Set(AIMachineParameter.BB_DESTINY, op.world);

				ctx.moving = true;
				return;
			}

			// Releasing a hold on this path leaves MOVE_MODE as it was.
			ctx.moving = false;

			// Only a press starts picking; any other non-hold state does nothing.
			if ((op.io & IOAction.Down) == 0)
				return;

			var underMouse = raycast_undermouse(self);
			var ctrl = input.control;
			// A miss, or a hit outside clickTargetType, becomes a click move to the pointed world
			// point; a miss also clears the Current target.
			if (underMouse == null || (underMouse.entityType & clickTargetType) == 0) {
				ctrl.GetParam().SetInt(AIMachineParameter.MOVE_MODE, (int)MoveMode.Click);
				ctrl.blackboard.Set(AIMachineParameter.BB_DESTINY, op.world);
				if (underMouse == null) {
					self.targets.Set(TargetType.Current, null);
				}
			} else {
				// Only player and NPC hits change targets. A pet NPC, or an NPC that is neither
				// enemy nor ally, changes nothing.
				if ((underMouse.entityType & EntityType.Player) != 0) {
					set_focus(self, underMouse, input.now);
				} else if ((underMouse.entityType & EntityType.Npc) != 0) {
					var relation = self.GetRelationTo(underMouse);
					if ((relation & Relation.Enemy) != 0) {
						set_focus(self, underMouse, input.now);
					} else if ((underMouse.npcType & NpcType.Pet) == 0 && (relation & Relation.Ally) != 0) {
						self.targets.Set(TargetType.Current, underMouse);
						ctrl.GetParam().SetInt(AIMachineParameter.MOVE_MODE, (int)MoveMode.Interact);
					}
				}
			}
		}

		protected override void OnStart (CpxInput input, CpxOutput output) {
			var ctx = GetContext<Context>(input);
			ctx.moving = false;
			ctx.status = CompStatus.RUNING;
			if (((IModelEntity)input.entity).operation.TryGet(OperationCode.Move, out var op))
				ctx.opsource = op.opsource;
		}

		protected override BehaviorStatus OnUpdate (CpxInput input, CpxOutput output) {
			var ctx = GetContext<Context>(input);
			var self = input.GetEntity<IModelEntity>();
			// The path stays fixed for the whole run, chosen by the source seen on start.
			if (ctx.opsource == OperationSource.UI) {
				move_next(ctx, self, input);
			} else {
				move_next_scene(ctx, self, input);
			}

			return ctx.status.Get();
		}
	}
}
