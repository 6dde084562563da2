/*
 * Direction base choices: None, plus forward, back, right and left; None is 0 and so the default.
 */
using System.ComponentModel;

namespace game.ai.scenetree
{
    /// <summary>
    /// 方向基表
    /// </summary>
    public enum DirectionMode
    {
        [Description("无")]
        None,

        [Description("前")]
        Forward,

        [Description("后")]
        Back,

        [Description("右")]
        Right,

        [Description("左")]
        Left,
    }
}
