/*
 * Registers PGradientText_Dll under the UI menu, running in edit mode too, with no added members.
 */
using UnityEngine;
using UnityEngine.UI;
using game.ui;

namespace mono.ui.elements{

    [AddComponentMenu("UI/Gradient Text", 33)]
    [ExecuteInEditMode]
    public sealed class GradientText : PGradientText_Dll
    {
        
    }
}
