namespace mono.ui.joystick
{
    using game.ui;
    using UnityEngine;

    /// <summary>定点施法定位器.</summary>
    public sealed class SkillLocator : game.ui.SkillLocater_Dll
    {
    }
}
