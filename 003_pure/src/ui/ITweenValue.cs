using UnityEngine;

namespace pure.ui {
    /// <summary>
    /// 补间值
    /// </summary>
    public interface ITweenValue {
        /// <summary>
        /// The tween can run on unscaled time when set.
        /// </summary>
        bool ignoreTimeScale { get; }

        float duration { get; }

        /// <summary>
        /// 设置渐变的百分比
        /// 值范围为0到1
        /// </summary>
        /// <param name="floatPercentage"></param>
        void TweenValue(float floatPercentage);

        /// <summary>
        /// Reports whether the tween target is still usable.
        /// </summary>
        bool ValidTarget();
    }
}
