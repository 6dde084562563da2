/*
 * Sealed edit-mode component under UI/Repeat Image, extending pure.ui.PRepeatImage_Dll unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using pure.ui;

namespace mono.ui.elements
{
    [ExecuteInEditMode]
    [AddComponentMenu("UI/Repeat Image")]
    public sealed class PRepeatImage : pure.ui.PRepeatImage_Dll
    {
    }
}
