/*
 * Sealed component that adds nothing to pure.ui.ShapeImage_Dll.
 */
namespace mono.ui.image
{
    using pure.ui;

    public sealed class Shape : pure.ui.ShapeImage_Dll
    {
    }
}
