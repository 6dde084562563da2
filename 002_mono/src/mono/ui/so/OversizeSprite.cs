/*
 * Asset type over pure.ui.OversizeSprite_Dll, creatable from the "Create Large-Image Split Set"
 * menu.
 */
namespace mono.ui.so
{
    using pure.ui;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Create Large-Image Split Set")]
    public class OversizeSprite : pure.ui.OversizeSprite_Dll
    {
    }
}
