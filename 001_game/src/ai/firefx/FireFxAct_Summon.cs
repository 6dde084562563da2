/*
 * Spawns summons through a helper. It attaches an Aux_SummonNpc, built from the host, this node
 * with its summon settings and the fx root, to the host, then completes at once.
 */
using pure.assetdb;
namespace game.ai.firefx
{
	using game.ai.entity;
	using pure.behavior;
	using pure.database.tree;
	using UnityEngine;
	
	[Tree("fx:summon", ScriptUsage = ScriptUsage.ActionNode)]
	public sealed class FireFxAct_Summon : FirefxAction
	{
		public string prefab;
		public string machine;
		public int qty;
		public Vector2 distanceRange;
		public Vector2 angleRange;
		public float duration;
		public bool symbiosis;

		/// <inheritdoc />
		protected override void OnStart(FireFxInput input, FireFxOutput output)
		{
			input.host.Attach(new Aux_SummonNpc(input.host, this, input.root));
			var ctx = GetContext<DefaultContext>(input);
			// OnUpdate succeeds regardless of this status, so the node never waits on the attached
			// summon.
			ctx.status = CompStatus.COMPLETE;
		}

		/// <inheritdoc />
		protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
		{
			return BehaviorStatus.Success;
		}
	}
}
