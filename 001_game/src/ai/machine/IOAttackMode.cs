namespace game.ai.machine
{

    /// <summary>
    /// 无时限技能使用方式
    /// </summary>
    public enum IOAttackMode
    {
        StopAsSkillGet,   // 原冷却中的也忽略不计
        /// <summary>
        /// The skill is treated as having a very long cooldown, so it will not be chosen.
        /// </summary>
        TryAsNoSkill      // 视为超大冷却  
    }

}
