/*
 * Sealed subclass of FootPrint_Dll that adds no members of its own.
 */
using game.mono.fx;

namespace mono.fx
{
    public sealed class FootPrint : FootPrint_Dll
    {
        
    }
}
