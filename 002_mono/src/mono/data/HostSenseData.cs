/*
 * Declares a sealed HostSenseData_Dll subclass tagged MonoDll("host_sense_data") that adds no
 * members.
 */
using game.mono.data;
using pure.utils.dlltools;

namespace mono.data
{
	[MonoDll("host_sense_data")]
	public sealed class HostSenseData : HostSenseData_Dll
	{
	}
}
