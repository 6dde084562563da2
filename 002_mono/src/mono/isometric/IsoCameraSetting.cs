/*
 * Empty IsoCameraSetting_Dll subclass whose Unity messages also run in edit mode.
 */
using game.cam;
using game.mono.isometric;
using UnityEngine;

namespace mono.isometric
{
    [ExecuteInEditMode]
    public class IsoCameraSetting : IsoCameraSetting_Dll
    {
    }
}
