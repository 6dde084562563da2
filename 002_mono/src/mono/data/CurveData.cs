/*
 * Declares CurveData as a sealed subclass of CurveData_Dll that adds no members.
 */
using game.mono.data;

namespace mono.data
{
	public sealed class CurveData : CurveData_Dll
	{
	}
}
