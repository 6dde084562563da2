/*
 * Picks what a look-at aims at: the preset attack position, the current target, or the host.
 */
using System.ComponentModel;

namespace game.ai.firefx {
    public enum FxLookMode {
        [Description("预设攻击坐标")]
        TargetPos,
        [Description("当前目标")]
        Current,
        [Description("强制主角")]
        Host,
    }
}
