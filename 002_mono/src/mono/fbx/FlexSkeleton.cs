/*
 * Empty FlexSkeleton_Dll subclass that runs in edit mode, listed under FlexSkeleton/Skeleton.
 */
using pure.scene.dnbone;
using UnityEngine;

namespace mono.fbx
{
    [ExecuteInEditMode, AddComponentMenu("FlexSkeleton/Skeleton")]
    public class FlexSkeleton : FlexSkeleton_Dll
    {
    }
}
