namespace game.scene
{
    /// <summary>
    /// Parameters of the scene machine. Keys are built with string.GetHashCode, the way the
    /// machine hashes its parameter names, so they are only stable within one runtime.
    /// </summary>
    public static class SceneMachineType
    {
        /// <summary>
        /// Set on the previous scene's machine when the next scene asks it to dispose.
        /// </summary>
        public static readonly int TRIGGER_DISPOSE = "dispose".GetHashCode();
    }
}
