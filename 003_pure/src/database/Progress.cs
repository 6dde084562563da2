using System;

namespace pure.database
{
    /// <summary>
    /// 进度结构
    /// </summary>
    public struct Progress
    {
        /// <summary>
        /// 总大小
        /// </summary>
        public float total;
        /// <summary>
        /// 完成大小
        /// </summary>
        public float done;
        /// <summary>
        /// 结束
        /// </summary>
        public bool isDone;
        /// <summary>
        /// 错误
        /// </summary>
        public bool error;
        /// <summary>
        /// 百分比
        /// </summary>
        public float percent
        {
            // No guard on total: zero gives infinity or NaN.
            get { return this.done / this.total; }
        }
    }
}
