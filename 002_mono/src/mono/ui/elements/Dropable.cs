/*
 * Registers Dropable_Dll under the UI menu and requires a RectTransform, adding no members.
 */
using pure.ui;
using UnityEngine;
using UnityEngine.EventSystems;

namespace mono.ui.elements{
    [AddComponentMenu("UI/Dropable",36)]
    [RequireComponent(typeof(RectTransform))]
    public class Dropable : Dropable_Dll{
        
    }
}
