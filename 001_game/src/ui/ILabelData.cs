/*
 * Gives a data object a text label.
 */
namespace game.ui
{
	public interface ILabelData
	{
		string GetLabel();
	}
}
