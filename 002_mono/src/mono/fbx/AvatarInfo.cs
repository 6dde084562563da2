/*
 * Sealed subclass of AvatarInfo_Dll that adds no members of its own.
 */
using game.mono.avatar;
using UnityEngine;

namespace mono.fbx
{
    public sealed class AvatarInfo : AvatarInfo_Dll
    {
    }
}
