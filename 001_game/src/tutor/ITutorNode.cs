using UnityEngine;
using XLua;

namespace game.tutor {
    using System.ComponentModel;
    /// <summary>
    /// The kind of UI element a tutorial node is registered against.
    /// </summary>
    public enum TutorRegisterType {
        Button,
        Tab,
        Pane
    }


    /// <summary>
    /// Implemented in Lua. status is the only member C# can write back.
    /// </summary>
    [CSharpCallLua]
    public interface ITutorNode {
        /// <summary>
        /// 组ID
        /// </summary>
        long groupId { get; }
        /// <summary>
        /// guid has no documentation comment here, and it is separate from groupId, which is shared
        /// across a group.
        /// </summary>
        long guid { get; }
        /// <summary>
        /// 标准Key
        /// </summary>
        string tutorKey { get; }
        /// <summary>
        /// 箭头預製物
        /// </summary>
        string prefab { get; }
        /// <summary>
        /// 导引状态
        /// </summary>
        int status { get; set; }

        /// <summary>
        /// 最大次数
        /// </summary>
        int maxCount { get; }
        /// <summary>
        /// 说明
        /// </summary>
        string description { get; }
        /// <summary>
        /// 持续时长
        /// </summary>
        float duration { get; }
        /// <summary>
        /// 引导标记箭头延长
        /// </summary>
        Vector2 extend { get; }
        /// <summary>
        /// 大小调整
        /// </summary>
        bool autoSize { get; }
        /// <summary>
        /// 引导标记形状
        /// </summary>
        int shape { get; }
        /// <summary>
        /// 关联对象(UI图片、GameObject、UITabBehavior、...)
        /// </summary>
        object targetObject { get; }
    }

    /// <summary>
    /// TutorArrowShape gives the named values of the int shape property on ITutorNode.
    /// </summary>
    public enum TutorArrowShape {
        [Description("圆形")]
        Round = 0,
        [Description("方形")]
        Rect = 1,
    }
}
