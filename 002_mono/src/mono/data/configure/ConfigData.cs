/*
 * Declares ConfigData as an unsealed subclass of ConfigureData_Dll that adds no members.
 */
using pure.database;

namespace mono.data.configure
{
	public class ConfigData : ConfigureData_Dll
	{
	}
}
