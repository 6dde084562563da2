namespace pure.ui
{
    /// <summary>
    /// 图形形状
    /// </summary>
    public enum ImageShape
    {
        /// <summary>
        /// 矩形
        /// </summary>
        Rect,

        /// <summary>
        /// 圆形
        /// </summary>
        Round,

        /// <summary>
        /// 圆角矩形
        /// </summary>
        RoundRect,

        /// <summary>
        /// 镶嵌图像
        /// </summary>
        Surround,
    }
}
