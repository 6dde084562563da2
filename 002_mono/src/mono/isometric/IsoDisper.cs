/*
 * Sealed subclass of IsoDisper_Dll that adds no members of its own.
 */
using game.mono.isometric;
using UnityEngine;

namespace mono.isometric
{
    public sealed class IsoDisper : IsoDisper_Dll
    {
        
    }
}
