/*
 * Chooses an emitter's aim, either the original target position or the shooter's facing, and how
 * its bullet count is set.
 */
using System.ComponentModel;

namespace game.ai.firefx {
    public enum EmitDir {
        [Description("原目标位置")]
        TargetPos,
        [Description("发射者方向")]
        Orient
    }
    public enum EmitQtyMode {
        [Description("输入数量")]
        Input,

        [Description("按距离计算数量")]
        ByDistance
    }
    
}
