/*
 * Choices for which object a scene action targets: the host, an assigned GameObject or Npc, the
 * current or follow target, or itself; Host is the zero default.
 */
using System.ComponentModel;

namespace game.ai.scenetree
{

    /// <summary>
    /// 目标类型
    /// </summary>
    public enum TargetMode
    {
        [Description("主角")] 
        Host,

        [Description("指定 GameObject")]
        AsignObject,

        [Description("当前目标")]
        CurrentTarget,

        [Description("跟随目标")]
        MyFollowTarget,

        [Description("指定 Npc")]
        AsignNpc,

        [Description("自身")]
        Self,
    }
}
