using game.ui;

namespace dorlabex.mono.ui.grid
{
	// ============================================
	public sealed class ItemFocusSwitcher : ItemFocusSwitcher_Dll
	{
	}
}
