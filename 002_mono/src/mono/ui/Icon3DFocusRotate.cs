/*
 * Declares an unsealed subclass of Icon3DFocueRotate_Dll in mono.ui with no members.
 */
using game.ui;

namespace mono.ui
{
    public class Icon3DFocusRotate : Icon3DFocueRotate_Dll
    {
    }
}
