/*
 * Exposes the library sequence composite to fire fx trees under the tag fx:seqence.
 */
using pure.assetdb;
namespace game.ai.firefx
{
	using pure.behavior;
	using pure.database.tree;
	
	[Tree("fx:seqence", ScriptUsage = ScriptUsage.ControlNode)]
	public sealed class FirefxComposite_Sequence : BehaviorTree_Sequence<FireFxInput, FireFxOutput>
	{
	}
}
