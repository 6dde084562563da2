/*
 * Sealed subclass of LuaMono_Dll adding no members; behaviour is inherited.
 */
using game.mono.mono;

namespace mono.scene {
    public sealed class LuaMono : LuaMono_Dll {
    }
}
