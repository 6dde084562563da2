namespace mono.ui.joystick
{
    using game.ui;
    using UnityEngine;

    /// <summary>技能施放中断区域</summary>
    public sealed class SkillLocateAbort : game.ui.SkillAbortArea_Dll
    {
    }
}
