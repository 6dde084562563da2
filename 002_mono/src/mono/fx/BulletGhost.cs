/*
 * Sealed subclass of BulletGhost_Dll that adds no members of its own.
 */
using game.mono.fx;

namespace mono.fx
{
    public sealed class BulletGhost : BulletGhost_Dll
    {
        
    }
}
