/*
 * Aim modes for a skill, numbered 0, 1 and 2 by declaration order.
 */
namespace game.ai.machine.vo
{

    public enum SkillLocateMode
    {
        FaceTo,       // 直接朝向锁定
        AutoLock,     // 自动锁定 
        ManualLocate  // 手动定位
    }
}
