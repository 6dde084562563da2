using System;
using game.mono.data;

namespace game.ai.entity
{
    /// <summary>
    /// 激活时初始化变量: what an NPC instance applies to its entity when it is made.
    /// </summary>
    [Serializable]
    public class NpcInitData
    {
        public bool interactive = true;
        public bool focusable = true;
        public bool showBloodFly = true;
        public bool canPush = true;
        public bool canHitFly = true;
        public HitMode hitMode = HitMode.Hit;

        /// <summary>
        /// Chance, 0 to 1, that a death knocks the body away.
        /// </summary>
        public float dieAwayPossibility;

        public float antiHit;
        public bool useOcclusion = true;
        public bool maskable = true;
        public bool useGravity = true;
        public bool useGeometry = true;
        public bool useCollide = true;
        public int navLayer;
    }
}
