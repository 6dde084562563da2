/*
 * A sealed ArrayValue_Dll with string elements that adds no members.
 */
using game.ui;

namespace mono.ui.elements {
    public sealed class GroupString : ArrayValue_Dll<string> {
    }
}
