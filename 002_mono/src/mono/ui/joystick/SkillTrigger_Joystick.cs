namespace mono.ui.joystick
{
    using game.ui;
    using UnityEngine;

    /// <summary>摇动施法控制器.</summary>
    public sealed class SkillTrigger_Joystick : game.ui.SkillTriggerJoystick_Dll
    {
    }
}
