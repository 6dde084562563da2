/*
 * Subclass of IsoBoundary_Dll that adds no members of its own.
 */
using game.mono.isometric;

namespace mono.isometric
{
    public class IsoBoundary : IsoBoundary_Dll
    {
        
    }
}
