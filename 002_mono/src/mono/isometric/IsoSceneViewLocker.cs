/*
 * Empty IsoSceneViewLocker_Dll subclass whose Unity messages also run in edit mode.
 */
using game.mono.mono;

namespace mono.isometric
{
    [UnityEngine.ExecuteInEditMode]
    public class IsoSceneViewLocker : IsoSceneViewLocker_Dll
    {
        
    }
}
