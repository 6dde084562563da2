/*
 * A sealed ArrayValue_Dll with int elements that adds no members.
 */
using game.ui;

namespace mono.ui.elements {
    public sealed class GroupInt : ArrayValue_Dll<int> {
    }
}
