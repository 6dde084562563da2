/*
 * Enums that configure panel mediators: which pointer actions outside a panel close it, lifecycle
 * event codes shared with Lua, a mediator's status and kind, automatic open and close, culling
 * flags, and fade phases.
 */
using game.mediator.setting;
using pure.lua;
using System;
using System.ComponentModel;
using XLua;

namespace game.mediator.enums {

    /// <summary>
    /// Bits combine: for example 1 | 4 = 5 closes the panel on an outside press or an outside
    /// click.
    /// </summary>
    [FlagsAttribute]
    public enum ClosePolicy {
        [Description("鼠标外部按下时")]
        CloseAsPressOutSide = 1 << 0,
        [Description("鼠标外部放开时")]
        CloseAsReleaseOutSide = 1 << 1,
        [Description("鼠标外部点击时")]
        CloseAsClickOutSide = 1 << 2
    }

    [LuaNameSpace]
    public enum MediatorEventType {
        OnInit,
        OnShow,
        OnHide,
        OnVisible,
        OnMove
    }
    /// <summary>
    /// Implicit order runs from Active 0 to Loading 3.
    /// </summary>
    public enum MediatorStatus {
        Active,
        UnActive,
        Paused,
        Loading
    }
    public enum MediatorType {
        Base,
        Free,
        Cover,
        Child,
        Customized,
        Temporary
    }

    [Flags]
    public enum PanelAutomatic {
        Open = 1 << 0,
        Close = 1 << 1
    }
    /// <summary>
    /// Bits combine into one mask, and 0 sets no culling.
    /// </summary>
    [Flags]
    public enum PanelCulling {
        [Description("自身唯一")]
        Singleton = 1 << 0,
        [Description("开启空间(作废)")]
        RequireSpace = 1 << 1,
        [Description("低层面板")]
        HideViewBelow = 1 << 2,
        [Description("场景")]
        HideScene = 1 << 3
    }

    public enum ShowHidePhase {
        [Description("动画前")]
        BeforeFade = 0,
        [Description("动画后")]
        AfterFade = 1,
    }

}
