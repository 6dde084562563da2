/*
 * Sealed subclass of WanderParticle_Dll that adds no members of its own.
 */
using game.mono.fx;

namespace mono.fx
{
    public sealed class WanderParticle : WanderParticle_Dll
    {
        
    }
}
