/*
 * A sealed ArrayValue_Dll with Color elements that adds no members.
 */
using game.ui;
using UnityEngine;

namespace mono.ui.elements {
    public sealed class GroupColor : ArrayValue_Dll<Color> {
    }
}
