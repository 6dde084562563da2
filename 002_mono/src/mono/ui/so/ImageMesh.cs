/*
 * Asset type over pure.ui.ImageMesh_Dll, creatable from the "Create Sprite Mesh" menu.
 */
namespace mono.ui.so
{
    using pure.ui;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Create Sprite Mesh")]
    public sealed class ImageMesh : pure.ui.ImageMesh_Dll
    {
    }
}
