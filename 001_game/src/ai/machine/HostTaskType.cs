namespace game.ai.machine
{

    /// <summary>
    /// Kinds of automatic host tasks. The TASK_GO_* actions create them.
    /// </summary>
    public enum HostTaskType
    {
        GotoScene,    // 移动到场景
        GotoEntity,   // 移动到实体
        GotoLocation, // 移动到场景指定位置
        GotoRegion    // 移动到场景区域   
    }
}
