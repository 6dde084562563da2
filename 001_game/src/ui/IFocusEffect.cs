/*
 * Lets a visual effect react when its owner is selected or deselected.
 */
namespace game.ui
{
    public interface IFocusEffect
    {
        void OnSelect(bool val);
    }
}
