/*
 * A sealed ArrayValue_Dll with float elements that adds no members.
 */
using game.ui;
using UnityEngine;

namespace mono.ui.elements {
    public sealed class GroupFloat : ArrayValue_Dll<float> {
    }
}
