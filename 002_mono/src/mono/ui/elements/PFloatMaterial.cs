/*
 * Sealed edit-mode component under UI/Float Material, extending pure.ui.PFloatMaterial_Dll
 * unchanged.
 */
using UnityEngine;
using pure.ui;


namespace mono.ui.elements
{
    [ExecuteInEditMode]
    [AddComponentMenu("UI/Float Material", 100)]
    public sealed class PFloatMaterial : pure.ui.PFloatMaterial_Dll
    {
    }
}
