using System;
using UnityEngine;

namespace game.mono.avatar {
    /// <summary>
    /// One part of a CombineAvatar (mono.dll): the prefab whose AvatarInfo is combined.
    /// </summary>
    [Serializable]
    public class AvatarPrefabLinker {
        public GameObject prefab;
    }
}
