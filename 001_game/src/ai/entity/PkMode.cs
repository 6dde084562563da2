using pure.lua;
using XLua;

namespace game.ai.entity
{
	/// <summary>
	/// Values 0 to 4 are sequential, not flags.
	/// </summary>
	public enum PkMode
	{
		PEACE = 0x00,       // 和平模式
		GUILD = 0x01,       // 公会模式
		TEAM  = 0x02,       // 组队模式
		CAMP  = 0x03,       // 阵营模式
		ALL   = 0x04,       // 全职模式
	}
}
