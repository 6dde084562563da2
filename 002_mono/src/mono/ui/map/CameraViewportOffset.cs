/*
 * Sealed component that adds nothing to game.ui.CameraViewportOffset_Dll.
 */
namespace mono.ui.map
{
    using game.ui;

    public sealed class CameraViewportOffset : game.ui.CameraViewportOffset_Dll
    {
    }
}
