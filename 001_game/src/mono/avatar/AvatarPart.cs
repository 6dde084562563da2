using game.ai.entity;
using UnityEngine;

namespace game.mono.avatar
{
    /// <summary>
    /// One part of a combined avatar: the render slot it fills, the prefab loaded for it and that
    /// prefab's avatar info.
    /// </summary>
    public class AvatarPart
    {
        public RenderSlot slot;
        public GameObject prefab;
        public AvatarInfo_Dll avatar;
    }
}
