/*
 * Sealed component that adds no members to pure.ui.PStar_Dll.
 */
using UnityEngine;
using UnityEngine.UI;
using pure.ui;


namespace mono.ui.elements
{
    public sealed class Star : pure.ui.PStar_Dll
    {
    }
}
