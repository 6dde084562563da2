namespace mono.ui.joystick
{
    using game.ui;
    using UnityEngine;

    /// <summary>定位器方向旋转</summary>
    public sealed class SkillRotator : game.ui.SkillLocaterRotate_Dll
    {
    }
}
