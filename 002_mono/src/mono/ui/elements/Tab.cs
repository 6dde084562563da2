/*
 * Sealed edit-mode component under UI/Tab Button that needs a RectTransform, extending
 * game.ui.PTab_Dll.
 */
using UnityEngine;
using UnityEngine.UI;
using pure.ui;

namespace mono.ui.elements
{
    [ExecuteInEditMode]
    [AddComponentMenu("UI/Tab Button", 37)]
    [RequireComponent(typeof(RectTransform))]
    public sealed class Tab : game.ui.PTab_Dll
    {
    }
}
