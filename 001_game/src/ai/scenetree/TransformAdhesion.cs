/*
 * Bit flags for which transform parts to attach, combined with |; for example, Position | RotateY
 * is 1 + 4 = 5. Zero has no named member.
 */
using System;
using System.ComponentModel;

namespace game.ai.scenetree
{
    /// <summary>
    /// transform 附着属性(可以组合叠加)
    /// </summary>
    [Flags]
    public enum TransformAdhesion
    {
        [Description("位置")]
        Position = 1 << 0,

        [Description("旋转")]
        Rotate = 1 << 1,

        [Description("仅旋转Y")]
        RotateY = 1 << 2,

        [Description("缩放")]
        Scale = 1 << 3,

    }

}
