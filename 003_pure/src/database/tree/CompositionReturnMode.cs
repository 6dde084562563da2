/*
 * Chooses what a composite returns once none of its children is still in progress: the natural
 * rule, always success, or always failure.
 */
using System.ComponentModel;

namespace pure.database.tree {
    public enum CompositionReturnMode {
        [Description("自然规则")]
        Nature,

        [Description("无子节点进行中时返回成功")]
        AlwaysReturnSuccess,

        [Description("无子节点进行中时返回失败")]
        AlwaysReturnFailure
    }
}
