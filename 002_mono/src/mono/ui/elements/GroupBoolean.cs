/*
 * A sealed ArrayValue_Dll with bool elements that adds no members.
 */
using game.ui;
using UnityEngine;

namespace mono.ui.elements {
    public sealed class GroupBoolean : ArrayValue_Dll<bool> {
    }
}
