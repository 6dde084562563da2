/*
 * Subclass of LabelLua_Dll whose constructor sets its Lua file to monsterlabel_hp.
 */
using game.ai.entity;

namespace dorlabex.mono.ui.hud
{
	// ============================================
	public sealed class LabelLua : LabelLua_Dll
	{
		// ------------------------------------
		public LabelLua()
		{
			luaFile = "monsterlabel_hp";
		}
	}
}
