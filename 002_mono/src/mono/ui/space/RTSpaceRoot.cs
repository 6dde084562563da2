/*
 * Sealed component that adds nothing to game.ui.SpaceRoot_Dll.
 */
namespace mono.ui.space
{
    using game.ui;

    public sealed class RTSpaceRoot : game.ui.SpaceRoot_Dll
    {
    }
}
