/*
 * Two enums, operation kind and source, both marked LuaCallCSharp with GCOptimize flags None.
 */
using XLua;

namespace game.ai.entity
{
	[LuaCallCSharp]
	[GCOptimize(OptimizeFlag.None)]
	public enum OperationCode
	{
		None,
		Move,
		Fire,
		Locate,
		LocateEnd
	}

	[LuaCallCSharp]
	[GCOptimize(OptimizeFlag.None)]
	public enum OperationSource
	{
		Scene,
		UI
	}
}
