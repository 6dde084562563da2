/*
 * Empty FlexCollideBone_Dll subclass that runs in edit mode, listed under FlexSkeleton/Bone
 * Collider.
 */
using pure.scene.dnbone;
using UnityEngine;

namespace mono.fbx
{
    [ExecuteInEditMode, AddComponentMenu("FlexSkeleton/Bone Collider")]
    public class FlexBoneCollider : FlexCollideBone_Dll
    {
    }
}
