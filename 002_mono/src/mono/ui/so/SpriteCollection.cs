/*
 * Asset type over pure.ui.SpriteCollection_Dll, creatable from the "Create Sprite Set" menu.
 */
namespace mono.ui.so
{
    using pure.ui;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Create Sprite Set")]
    public class SpriteCollection : pure.ui.SpriteCollection_Dll
    {
    }
}
