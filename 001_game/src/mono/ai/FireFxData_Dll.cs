/*
 * Binds TreeData_Dll to FireFxRoot trees, adding no members of its own.
 */
using game.ai.firefx;

namespace game.mono.ai
{
    public abstract class FireFxData_Dll : TreeData_Dll<FireFxRoot>
    {
    }
}
