/*
 * Sealed component that adds no members to game.ui.ImageMeshEditor_Dll.
 */
namespace mono.ui.elements
{
    public sealed class ImageMeshEditor : game.ui.ImageMeshEditor_Dll
    {
    }
}
