/*
 * Sealed component that adds no members to game.ui.ImageMeshFilter_Dll.
 */
namespace mono.ui.elements
{
    public sealed class ImageMeshFilter : game.ui.ImageMeshFilter_Dll
    {
    }
}
