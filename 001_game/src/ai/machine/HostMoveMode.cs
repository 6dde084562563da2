namespace game.ai.machine
{

    /// <summary>
    /// Movement state of the player-controlled character.
    /// </summary>
    public enum HostMoveMode
    {
        Stop,        // 停止    
        Push,        // 推送    
        Path,        // 寻路  
        /// <summary>
        /// A move that mixes direct input with pathfinding. Once the input stops it returns to
        /// following the path.
        /// </summary>
        PushPath,    // 主动移动寻路   ** 特殊方式,主动+寻路方式 **** 内部如果有推送会自动回归寻路过程 
        GotoTarget   // 特殊状态 朝向已知目标移动
    }

}
