namespace pure.ui {
    /// <summary>
    /// 特效
    /// </summary>
    public interface IUIEffect {
        /// <summary>
        /// Whether the effect is currently playing.
        /// </summary>
        bool playing { get; }
        void Play();
    }
}
