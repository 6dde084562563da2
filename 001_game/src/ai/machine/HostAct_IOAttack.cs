/*
 * In the running state each update calls pick, which reads the Fire operation and converts it into
 * an attack VO through BridgeSkillUtils. pick aims the VO by its locate mode, adds it to the
 * attack collection and puts the entity into attack state. While an attack is pending, a per-run
 * timestamp spaces accepted picks at least interval apart.
 */
using System;
using game.ai.auxliliary;
using game.ai.entity;
using game.lua;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine.machine;
using pure.utils.mathTools;
using UnityEngine;

namespace game.ai.machine {
	/// <summary>
	/// Turns Fire operations into queued attacks; in StopAsSkillGet mode it succeeds after the first attack
	/// is queued.
	/// </summary>
	[CpxAction("hioAttack")]
	public sealed class HostAct_IOAttack : CpxAction {
		sealed class Context : RpxContext {
			/// <summary>
			/// Time of the last accepted check. It is reset to 0 on start, so the first check
			/// passes unless now is still below interval.
			/// </summary>
			internal double time;
		}

		public IOAttackMode mode;
		public float interval;

		protected override void OnStart (CpxInput input, CpxOutput output) {
			var ctx = GetContext<Context>(input);
			ctx.status = CompStatus.RUNING;
			ctx.time = 0;
		}

		protected override BehaviorStatus OnUpdate (CpxInput input, CpxOutput output) {
			var ctx = GetContext<Context>(input);
			var model = input.GetEntity<IModelEntity>();
			if (ctx.status == CompStatus.RUNING) {
				pick(ctx, model, input.now);
			}
			return ctx.status.Get();
		}

		static void fetch_entity_position (IModelEntity model, machine.vo.AttackVO vo, ref OperationVO info) {
			if (model.operation.TryGet(OperationCode.Move, out var pos)) {
				vo.position = pos.world;
				model.LookAt(pos.world);
			}
			else {
				if (info.world != Vector3.zero)
					vo.position = info.world;
				else {
					// With no Move input and no world point, aims max(maxRange, 1) units ahead
					// along the orientation; for example, maxRange 0.5 aims 1 unit ahead.
					vo.position = model.position + (VectorMath.Rotate(Vector3.forward, model.orientation) * Math.Max(vo.maxRange, 1f));
				}
			}
		}

		static bool is_attack_empty (IModelEntity model) {
			var cortex = model.attackCollection;
			// Empty means nothing is executing and there is no next attack that is ready.
			return cortex.current == null && (cortex.next == null || !cortex.next.ready);
		}

		bool check_interval (Context ctx, IModelEntity model, double now) {
			// The interval applies only while an attack is pending; an empty collection is
			// accepted at once and restarts the timer.
			if (!is_attack_empty(model))
				if (now - ctx.time < interval) return false;

			ctx.time = now;
			return true;
		}

		static bool get_target (IModelEntity self, out IModelEntity en) {
			var e = self.targets.Get(TargetType.HostFocus);
			if (e != null && e.active) {
				en = e;
				return true;
			}

			en = null;
			return false;
		}

		void pick (Context ctx, IModelEntity model, double now) {
			if (model.attackCollection.locked || !check_interval(ctx, model, now))
				return;

			if (!model.operation.TryGet(OperationCode.Fire, out var iop))
				return;

			//下一招准备
			{
				var next = model.attackCollection.next;
				// Skips when a queued next attack is ready or uses the same slot, or when a
				// LocateEnd operation is present.
				if (next != null && (next.ready || next.slot == iop.slot || model.operation.TryGet(OperationCode.LocateEnd, out var _)))
					return;
			}

			if (!BridgeSkillUtils.TryOptAttackVO(iop, out var vo))
				return;

			// The default aim is a fixed position; AutoLock switches to a target below.
			vo.type = machine.vo.FireLocation.AssignPosition;
			switch (vo.locateMode) {
				case machine.vo.SkillLocateMode.FaceTo:
					vo.MarkReady();
					fetch_entity_position(model, vo, ref iop);
					goto case machine.vo.SkillLocateMode.ManualLocate;

				// Uses the HostFocus target while it is active; otherwise it aims the same way as
				// FaceTo.
				case machine.vo.SkillLocateMode.AutoLock:
					vo.MarkReady();
					if (get_target(model, out var en)) {
						vo.position = en.position;

						vo.target = en;
						vo.type = machine.vo.FireLocation.Target;
						goto case machine.vo.SkillLocateMode.ManualLocate;
					}

					fetch_entity_position(model, vo, ref iop);
					goto case machine.vo.SkillLocateMode.ManualLocate;

				// Every accepted mode ends here, and ManualLocate itself leaves the VO's position
				// untouched.
				case machine.vo.SkillLocateMode.ManualLocate:
					vo.slot = iop.slot;
					model.attackCollection.Add(vo);
					model.data.EnterAttack();
					if (mode == IOAttackMode.StopAsSkillGet)
						ctx.status = CompStatus.COMPLETE;
					break;

				// Any other locate mode throws.
				default: throw new ArgumentOutOfRangeException();
			}
		}
	}
}
