/*
 * Gives a data object a string that identifies its image.
 */
namespace game.ui
{
	public interface IImageData
	{
		string GetImage();
	}
}
