namespace mono.ui.joystick
{
    using game.ui;
    using UnityEngine;

    /// <summary>技能控制摇杆.</summary>
    public sealed class SkillControl : game.ui.SkillControl_Dll
    {
    }
}
