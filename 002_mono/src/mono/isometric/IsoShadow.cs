/*
 * Empty IsoShadow_Dll subclass whose Unity messages also run in edit mode.
 */
using game.mono.isometric;

namespace mono.isometric
{
    [UnityEngine.ExecuteInEditMode]
    public class IsoShadow : IsoShadow_Dll
    {
        
    }
}
