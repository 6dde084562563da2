/*
 * Sealed subclass of FogSetting_Dll that adds no members of its own.
 */
using game.mono.mono;

namespace mono.materials
{
    public sealed class FogSetting : FogSetting_Dll
    {

    }
}
