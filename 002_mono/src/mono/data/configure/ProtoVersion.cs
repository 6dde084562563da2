/*
 * Declares ProtoVersion as an unsealed subclass of ProtoVerion_Dll that adds no members.
 */
using pure.database;

namespace mono.data.configure
{
	public class ProtoVersion : ProtoVerion_Dll
	{
	}
}
