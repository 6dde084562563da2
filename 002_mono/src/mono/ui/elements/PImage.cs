/*
 * Sealed edit-mode component under UI/Image, extending pure.ui.PImage_Dll unchanged.
 */
using UnityEngine;
using pure.ui;

namespace mono.ui.elements
{
    [ExecuteInEditMode]
    [AddComponentMenu("UI/Image", 35)]
    public sealed class PImage : pure.ui.PImage_Dll
    {
    }
}
