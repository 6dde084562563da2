/*
 * String keys naming dialog cell kinds, each prefixed "dialog:"; as consts they are inlined into
 * any caller.
 */
namespace game.ai.dialog
{
	public static class DialogCellType
	{
		public const string Root  = "dialog:root";
		public const string Group = "dialog:group";

		public const string Content = "dialog:content";
		public const string Button  = "dialog:button";
	}
}
