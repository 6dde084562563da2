/*
 * Exposes the library sequence selector composite to fire fx trees under the tag fx:selector.
 */
using pure.assetdb;
namespace game.ai.firefx
{
	using pure.behavior;
	using pure.database.tree;
	
	[Tree("fx:selector", ScriptUsage = ScriptUsage.ControlNode)]
	public sealed class FirefxComposite_SequenceSelector : BehaviorTree_SequenceSelector<FireFxInput, FireFxOutput>
	{
	}
}
