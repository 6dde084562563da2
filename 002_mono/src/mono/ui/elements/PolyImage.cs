/*
 * Sealed edit-mode component under UI/Poly Image, extending pure.ui.PPolyImage_Dll unchanged.
 */
using UnityEngine;
using pure.ui; using UnityEngine.EventSystems;

namespace mono.ui.elements
{
    [ExecuteInEditMode]
    [AddComponentMenu("UI/Poly Image", 35)]
    public sealed class PolyImage : pure.ui.PPolyImage_Dll
    {
    }
}
