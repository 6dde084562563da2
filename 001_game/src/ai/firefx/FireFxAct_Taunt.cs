/*
 * Makes nearby entities target the host. It searches from the host's sight agent with the given
 * sight and relation, filters the hits by entity type and, for NPCs, by NPC type, and sets each
 * remaining entity's current target to the host. All of this happens in OnStart.
 */
using pure.assetdb;
namespace game.ai.firefx
{
	using game.ai.entity;
	using game.ai.scenetree;
	using game.mono.range;
	using pure.behavior;
	using pure.database.tree;
	using pure.utils.memory;


	using UnityEngine;

	[Tree("fx:taunt", ScriptUsage = ScriptUsage.ActionNode)]
	public sealed class FireFxAct_Taunt : FirefxAction
	{
		public SightData sight;
		public EntityType entityType;
		public NpcType npcType;
		public Relation relate;
		protected override void OnStart(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<DefaultContext>(input);
			ctx.status = CompStatus.COMPLETE;
			var self = input.host;
			using(var iter = new RecycleListVO<IModelEntity>())
			{
				var lst = iter.list;
				input.SearchTarget(SightAgent.Agent(self), sight, relate, false, lst);
				for(var i = 0; i < lst.Count; i++)
				{
					var e = lst[i];
					if((e.entityType & entityType) == 0) continue;
					// Non-NPC entities skip the npcType test; NPCs must share at least one npcType
					// flag.
					if((e.entityType & EntityType.Npc) != 0 && (e.npcType & npcType) == 0) continue;
					e.targets.Set(TargetType.Current, self);
				}
			}
		}

		/// <inheritdoc />
		protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
		{
			return BehaviorStatus.Success;
		}
	}
}
