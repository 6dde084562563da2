/*
 * Behavior tree root tagged "fx:root" for fire-effect input and output, adding a sourceFile
 * string.
 */
using pure.behavior;
using pure.database.tree;

namespace game.ai.firefx
{
	[Tree("fx:root")]
	public sealed class FireFxRoot : BehaviorTree_Root<FireFxInput, FireFxOutput>
	{
		public string sourceFile { get; set; }
	}
}
