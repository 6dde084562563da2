/*
 * Flag bits for NPC label styles. They start at 1 << 1, so no member has value 1: HudBlood is 2
 * and Any is 128. A mask such as 2 | 16 = 18 selects both the head blood bar and the selected
 * style.
 */
using System;
using System.ComponentModel;
namespace game.mono.data.npc {

    [Flags]
    public enum NpcLabelType {
        [Description("头顶血条样式")]
        HudBlood = 1 << 1,
        [Description("鼠标血条样式")]
        MouseOverHud = 1 << 2,
        [Description("任务交接Icon样式")]
        Mission = 1 << 3,
        [Description("选中后的脚底样式")]
        Selected = 1 << 4,
        [Description("攻击选中脚底样式")]
        AttackFocus = 1 << 5,
        [Description("进入攻击时的叹号")]
        EnterAttackSymbol = 1 << 6,

        [Description("其他")]
        Any = 1 << 7
    }
}
