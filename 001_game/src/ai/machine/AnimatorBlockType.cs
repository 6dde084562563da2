namespace game.ai.machine
{
    /// <summary>
    /// Values of the animator's Block parameter; None (0) leaves no block pose.
    /// </summary>
    public enum AnimatorBlockType
    {
        None = 0,
    }
}
