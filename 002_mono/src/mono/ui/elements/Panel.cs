/*
 * Sealed component that adds no members to pure.ui.PPanel_Dll.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using pure.ui;

namespace mono.ui.elements
{
    public sealed class Panel : pure.ui.PPanel_Dll
    {
    }
}
