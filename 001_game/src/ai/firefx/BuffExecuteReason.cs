/*
 * Two-value enum, None 0 and CollideHit 1, marked LuaNameSpace.
 */
using System.ComponentModel;
using pure.assetdb;
using pure.lua;

namespace game.ai.firefx
{
	
	[LuaNameSpace]
	public enum BuffExecuteReason
	{
		[Description("任意")]
		None,
		
		[Description("受击撞击")]
		CollideHit
	}
}
