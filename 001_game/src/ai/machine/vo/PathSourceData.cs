using UnityEngine;

namespace game.ai.machine.vo
{
    /// <summary>
    /// 配果数据
    /// </summary>
    public struct PathSourceData
    {
        /// <summary>
        /// Start and end of a single path query.
        /// </summary>
        public Vector3 start;   // 起始点
        public Vector3 destiny; // 终点
    }
}
