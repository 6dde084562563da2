/*
 * Sealed subclass of Scratch_Dll that adds no members of its own.
 */
using game.mono.fx;

namespace mono.fx
{
    public sealed class Scratch : Scratch_Dll
    {
        
    }
}
