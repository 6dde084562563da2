/*
 * Fbx_Bone adds nothing to FbxBone_Dll and exists only as a concrete component type.
 */
using pure.scene.asset;

namespace mono.fbx
{
    public class Fbx_Bone : FbxBone_Dll
    {
        
    }
}
