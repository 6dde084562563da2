/*
 * Sealed subclass of CameraSetting_Dll adding no members; behaviour is inherited.
 */
using game.cam;

namespace mono.persp {
    public sealed class CameraSetting : CameraSetting_Dll {
    }
}
