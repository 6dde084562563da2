/*
 * Sealed subclass of RainDropHit_Dll that adds no members of its own.
 */
using game.mono.fx;

namespace mono.fx
{
    public sealed class RainDropHit : RainDropHit_Dll
    {
        
    }
}
