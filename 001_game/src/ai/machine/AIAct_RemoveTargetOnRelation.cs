/*
 * Remembers the current target of a slot and the relation to it at start. If that relation changes
 * while the node runs, the slot is cleared; the mode flags choose whether this is checked on each
 * update, on stop, or both. The node never finishes by itself and returns Running from every
 * update.
 */
using System;
using game.ai.entity;
using game.mono.data;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace game.ai.machine
{
	[CpxAction("ai:removeTargetOnRelationChange")]
	public class AIAct_RemoveTargetOnRelation : CpxAction
	{
		public TargetType type;
		public Mode mode;

		/// <summary>
		/// Flags can be combined; a value of zero never checks.
		/// </summary>
		[Flags]
		public enum Mode
		{
			[System.ComponentModel.Description("更新时")]
			CheckAtUpdate = 1 << 0,
			[System.ComponentModel.Description("退出时")]
			CheckAtExit = 1 << 1,
		}

		protected override void OnStart(CpxInput input, CpxOutput output)
		{
			var ctx = GetContext<Context>(input);
			var en = input.GetEntity<IModelEntity>();
			// With no target, relation stays None and check returns early.
			ctx.relation = Relation.None;
			ctx.target = en.targets.Get(type);
			if (ctx.target != null)
			{
				ctx.relation = en.GetRelationTo(ctx.target);
			}

			ctx.status = CompStatus.RUNING;
		}

		private void check(Context ctx, IModelEntity model)
		{
			// Dead targets are left in the slot.
			if (ctx.target == null || ctx.target.mode == ActionMode.Dead) { return; }
			// Clears only when the slot still holds the same id, so a target placed there by
			// something else in the meantime is kept.
			if (ctx.target.id == model.targets.GetSlot(type) && model.GetRelationTo(ctx.target) != ctx.relation)
			{
				model.targets.Set(type, null);
				ctx.target = null;
			}
		}

		protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
		{
			var ctx = GetContext<Context>(input);
			var model = input.GetEntity<IModelEntity>();
			if ((mode & Mode.CheckAtUpdate) != 0) { check(ctx, model); }
			return BehaviorStatus.Running;
		}

		protected override void OnStop(CpxInput input, CpxOutput output)
		{
			var ctx = GetContext<Context>(input);
			var model = input.GetEntity<IModelEntity>();
			if ((mode & Mode.CheckAtExit) != 0) { check(ctx, model); }
		}

		private class Context : RpxContext
		{
			internal IModelEntity target;
			internal Relation relation;

			protected override void Clean()
			{
				base.Clean();
				target = null;
			}
		}
	}
}
