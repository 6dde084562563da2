/*
 * Sealed IsoScroll_Dll subclass with no members that also runs in edit mode.
 */
using game.mono.isometric;

namespace mono.isometric
{
    [UnityEngine.ExecuteInEditMode]
    public sealed class IsoScroll : IsoScroll_Dll
    {
        
    }
}
