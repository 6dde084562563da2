namespace game.ui
{
    /// <summary>
    /// 模仿新手引导
    /// </summary>
    internal class InternalSkillLocalte : SkillLocater_Dll
    {
        
    }
}
