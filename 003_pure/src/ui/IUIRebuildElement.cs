namespace pure.ui {
    /// <summary>
    /// 元素会重构
    /// </summary>
    public interface IUIRebuildElement {
        /// <summary>
        /// Called when the element is rebuilt.
        /// </summary>
        void OnRebuild();
    }
}
