/*
 * Computes a destination point that can vary with the chase retry stage passed in.
 */
using UnityEngine;

namespace game.ai.runner
{
    /// <summary>
    /// 目标范围确认
    /// </summary>
    public interface IDestinyCaculator
    {
        Vector3 Caculate(ChaseRetry retry);
    }
}
