namespace game.ai.runner
{

    /// <summary>
    /// Why a chase is recalculating its destination. It is passed to IDestinyCaculator.Caculate.
    /// </summary>
    public enum ChaseRetry
    {
        None,        // 初次
        Start,       // 起始 
        TargetMove,  // 目标移动
        /// <summary>
        /// The previous path was blocked, so a new destination is needed.
        /// </summary>
        BlockOut     // 阻塞移动 
    }
}
