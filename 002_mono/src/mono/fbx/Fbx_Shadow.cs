/*
 * Subclass of FbxShadow_Dll with no members, whose Unity messages also run in edit mode.
 */
using game.mono.shadow;
using UnityEngine;

namespace mono.fbx
{
    [ExecuteInEditMode]
    public class Fbx_Shadow : FbxShadow_Dll
    {
        
    }
}
