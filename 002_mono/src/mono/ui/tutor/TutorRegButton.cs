/*
 * Sealed component that adds nothing to game.tutor.TutorRegButton_Dll.
 */
namespace mono.ui.tutor
{
    using game.tutor;

    public sealed class TutorRegButton : game.tutor.TutorRegButton_Dll
    {
    }
}
