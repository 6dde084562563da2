/*
 * Condition on a chosen entity's monster type. It resolves the host, the current target or the
 * preset target. Only NPCs whose data is an Aux_Npc are compared, as integers, against monterType
 * with compare.
 */
using pure.assetdb;
namespace game.ai.firefx
{
	using System;
	using game.ai.entity;
	using pure.behavior;
	using pure.database.tree;
	using pure.utils.enumeration;
	using pure.utils.mathTools;
	
	[Tree("fx:check_monster_type", ScriptUsage = ScriptUsage.ActionNode)]
	public sealed class FireFxCon_CheckMonsterType : FirefxAction
	{
		public SkillTarget target;
		public MonsterType monterType;
		public ValueCompareType compare;

		/// <inheritdoc />
		protected override void OnStart(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<DefaultContext>(input);
			var e = target switch
			{
				SkillTarget.Self => input.host,
				SkillTarget.CurrentTarget => input.currentTarget,
				SkillTarget.MainTarget => input.presetTarget,
				_ => throw new ArgumentOutOfRangeException()
			};
			// Failure is the default, so a null entity, a non-NPC, or data of another type all
			// fail.
			ctx.status = CompStatus.FAILURE;
			
			if(e != null && (e.entityType & EntityType.Npc) != 0)
			{
				var a = (e.data as Aux_Npc);
				if(a != null)
				{
					// Enum values are compared as ints, so ordering comparisons follow the enum's
					// numeric order.
					var t = (int) a.monsterType;
					var n = (int)monterType;
					ctx.status = t.Compare(n, compare) ? CompStatus.COMPLETE : CompStatus.FAILURE;
				}
			}
		}

		/// <inheritdoc />
		protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<DefaultContext>(input);
			return ctx.status.Get();
		}
	}
}
