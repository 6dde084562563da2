/*
 * Empty IsoCanvas_Dll subclass whose Unity messages also run in edit mode.
 */
using game.mono.isometric;

namespace mono.isometric
{
    [UnityEngine.ExecuteInEditMode]
    public class IsoCanvas : IsoCanvas_Dll
    {
        
    }
}
