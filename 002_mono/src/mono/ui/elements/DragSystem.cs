/*
 * Exposes DragSystem_Dll under the "UI/DragSystem" component menu entry.
 */
using pure.ui;
using UnityEngine;

namespace mono.ui.elements{
    [AddComponentMenu("UI/DragSystem",36)]
    public class DragSystem : DragSystem_Dll{
        
    }
}
