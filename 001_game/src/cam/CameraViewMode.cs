namespace game.cam
{
    /// <summary>
    /// 视图模式
    /// </summary>
    public enum CameraViewMode
    {
        /// <summary>
        /// Camera view modes: top-down, third person and first person.
        /// </summary>
        BIRD,  // 顶视图
        TPS,   // 第三视角
        FPS    // 第一视角
    }
}
