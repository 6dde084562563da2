/*
 * Declares a sealed AirCylinder_Dll subclass tagged MonoDll("air_cylinder") that adds no members.
 */
using game.mono.data;
using pure.utils.dlltools;

namespace mono.data
{
	[MonoDll("air_cylinder")]
	public sealed class AirCylinder : AirCylinder_Dll
	{
	}
}
