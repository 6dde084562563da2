namespace game.entry
{
    /// <summary>
    /// 重载
    /// </summary>
    public interface IEntryReloader : ITreeTask
    {
        /// <summary>
        /// Runs the reload step within the task tree.
        /// </summary>
        void Execute();
    }

}
