/*
 * Sealed subclass of Lighten_Dll that adds no members of its own.
 */
using game.mono.fx;

namespace mono.fx
{
    public sealed class Lighten : Lighten_Dll
    {
        
    }
}
