/*
 * Condition that counts entities in sight of the host with the given relation, keeping those that
 * match entityType and, for NPCs, npcType. The count is then compared to value with compare. The
 * status is fixed in OnStart and returned by OnUpdate.
 */
using pure.assetdb;
namespace game.ai.firefx
{
	using game.ai.entity;
	using game.ai.scenetree;
	using game.mono.range;
	using pure.behavior;
	using pure.database.tree;
	using pure.utils.enumeration;
	using pure.utils.mathTools;
	using pure.utils.memory;

	[Tree("fx:count_surround", ScriptUsage = ScriptUsage.ActionNode)]
	public sealed class FireFxCon_CountSurround : FirefxAction
	{
		public SightData sight;
		public Relation relation;
		public EntityType entityType;
		public NpcType npcType;
		public ValueCompareType compare;
		public int value;

		/// <inheritdoc />
		protected override void OnStart(FireFxInput input, FireFxOutput output)
		{
			using(var iter = new RecycleListVO<IModelEntity>())
			{
				var lst = iter.list;
				input.SearchTarget(SightAgent.Agent(input.host), sight, relation, false, lst);
				var n = 0;
				for(var i = 0; i < lst.Count; i++)
				{
					var e = lst[i];
					// An entity must share an entityType flag; NPCs must also share an npcType
					// flag.
					if((e.entityType & entityType) == 0) continue;
					if((e.entityType & EntityType.Npc) != 0 && (e.npcType & npcType) == 0) continue;
					n++;
				}

				// An empty search gives n = 0, which is still compared.
				var r = n.Compare(value, compare);
				var ctx = GetContext<DefaultContext>(input);
				ctx.status = r ? CompStatus.COMPLETE : CompStatus.FAILURE;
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
