namespace mono.ui.joystick
{
    using game.ui;
    using UnityEngine;

    /// <summary>普通施法控制器.</summary>
    public sealed class SkillTrigger_Normal : game.ui.SkillTriggerNormal_Dll
    {
    }
}
