/*
 * Action vocabulary for entities. ActionMode names behaviour states; ActionPhase says whether an
 * action runs normally, is accepted or is refused; ActionTarget says whom it applies to.
 * ActionType extends the modes with further actions. ActionType takes its shared members' numbers
 * from ActionMode by casting, so a plain cast between the two enums keeps those states aligned.
 */
using pure.lua;
using System.ComponentModel;

namespace game.mono.data {

    [LuaNameSpace]
    public enum ActionMode {
        [Description("闲置")]
        Idle,
        [Description("闲置（选中）")]
        IdleSelected,
        [Description("攻击")]
        Attack,
        [Description("逃跑")]
        Flee,
        [Description("调查")]
        Investigate,
        [Description("报警")]
        CallPolice,
        [Description("收到报警")]
        ReceiveAlarm,
        [Description("援助")]
        Help,
        [Description("求援")]
        CallHelp,
        [Description("收到求援")]
        ReceiveHelp,
        [Description("返回")]
        Back,
        [Description("死亡")]
        Dead,
        [Description("未激活")]
        InActivate,
        [Description("待处决")]
        Execute,
        [Description("剧情状态")]
        Plot,
        [Description("锁定")]
        Locked,
        [Description("待处决选中")]
        ExecuteSelected,
        [Description("假死状态")]
        FakeDead,
    }

    public enum ActionPhase {
        [Description("正常")]
        Normal,
        [Description("接受")]
        Accept,
        [Description("拒绝")]
        Rejfect,
    }

    /// <summary>
    /// Implicit numbers: Self 0, ActivePart 1, PassivePart 2.
    /// </summary>
    public enum ActionTarget {
        [Description("自身")]
        Self,
        [Description("行为发起人")]
        ActivePart,
        [Description("行为对象 ")]
        PassivePart,
    }

    [LuaNameSpace]
    public enum ActionType {
        [Description("闲置")]
        Idle = (int)ActionMode.Idle,
        [Description("闲置（选中）")]
        IdleSelected = (int)ActionMode.IdleSelected,
        [Description("攻击")]
        Attack = (int)ActionMode.Attack,
        [Description("逃跑")]
        Flee = (int)ActionMode.Flee,
        [Description("调查")]
        Investigate = (int)ActionMode.Investigate,
        [Description("报警")]
        CallPolice = (int)ActionMode.CallPolice,
        [Description("收到报警")]
        ReceiveAlarm = (int)ActionMode.ReceiveAlarm,
        [Description("援助")]
        Help = (int)ActionMode.Help,
        [Description("求援")]
        CallHelp = (int)ActionMode.CallHelp,
        [Description("收到求援")]
        ReceiveHelp = (int)ActionMode.ReceiveHelp,
        [Description("返回")]
        Back = (int)ActionMode.Back,
        [Description("死亡")]
        Dead = (int)ActionMode.Dead,
        [Description("未激活")]
        InActivate = (int)ActionMode.InActivate,
        [Description("待处决")]
        Execute = (int)ActionMode.Execute,
        [Description("剧情状态")]
        Plot = (int)ActionMode.Plot,
        [Description("锁定")]
        Locked = (int)ActionMode.Locked,
        [Description("待处决选中")]
        ExecuteSelected = (int)ActionMode.ExecuteSelected,


        /// <summary>
        /// Numbering resumes after ExecuteSelected, which is 16, so AttackIdle is 17, BecomeVisible
        /// 18, and so on up to QuitField 25.
        /// </summary>
        [Description("攻击间隔")]
        AttackIdle,
        [Description("出现前行为")]
        BecomeVisible,
        [Description("消失前行为")]
        BecomeInVisible,
        [Description("受击行为")]
        OnHit,
        [Description("等待对方复活")]
        WaitTargetRebirth,
        [Description("还魂阶段1(主角专用)")]
        BackSoul0,
        [Description("还魂阶段2(主角专用)")]
        BackSoul1,
        [Description("复活(主角专用)")]
        Rebirth,
        [Description("退出战斗副本(主角专用)")]
        QuitField,

        /// <summary>
        /// Numbering jumps to 1001, leaving 26 to 1000 unassigned; PanelCall2 and PanelCall3 then
        /// take 1002 and 1003.
        /// </summary>
        [Description("面板调用行为 1")]
        PanelCall1 = 1001,
        [Description("面板调用行为 2")]
        PanelCall2,
        [Description("面板调用行为 3")]
        PanelCall3,
    }
}
