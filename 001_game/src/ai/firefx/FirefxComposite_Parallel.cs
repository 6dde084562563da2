/*
 * Exposes the library parallel composite to fire fx trees as fx:parallel.
 */
using pure.assetdb;
namespace game.ai.firefx
{
	using pure.behavior;
	using pure.database.tree;
	
	[Tree("fx:parallel", ScriptUsage = ScriptUsage.ControlNode)]
	public sealed class FirefxComposite_Parallel : BehaviorTree_Parallel<FireFxInput, FireFxOutput>
	{
	}
}
