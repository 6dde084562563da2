/*
 * Declares an unsealed subclass of game.ui.Canvas3DLandMark_Dll in mono.ui with no members.
 */
namespace mono.ui
{
    public class Canvas3D3DLandMark : game.ui.Canvas3DLandMark_Dll
    {
    }
}
