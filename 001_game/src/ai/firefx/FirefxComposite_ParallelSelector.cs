/*
 * Exposes the library parallel selector composite to fire fx trees as fx:parallelSelector.
 */
using pure.assetdb;
namespace game.ai.firefx
{
	using pure.behavior;
	using pure.database.tree;
	
	[Tree("fx:parallelSelector", ScriptUsage = ScriptUsage.ControlNode)]
	public sealed class FirefxComposite_ParallelSelector : BehaviorTree_ParallelSelector<FireFxInput, FireFxOutput>
	{
	}
}
