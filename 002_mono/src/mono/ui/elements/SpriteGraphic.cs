/*
 * Sealed edit-mode component that needs a RectTransform, under UI/Sprite Graphic, extending
 * game.ui.PSpriteGraphic_Dll.
 */
using UnityEngine;
using UnityEngine.UI;

namespace mono.ui.elements
{
    [RequireComponent(typeof(RectTransform))]
    [ExecuteInEditMode]
    [AddComponentMenu("UI/Sprite Graphic", 38)]
    public sealed class SpriteGraphic : game.ui.PSpriteGraphic_Dll
    {
    }
}
