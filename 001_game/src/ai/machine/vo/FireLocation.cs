/*
 * Chooses where a fire aims: at the target or at an assigned position.
 */
namespace game.ai.machine.vo
{
    public enum FireLocation
    {
        Target,        // 目标 
        AssignPosition // 队友位置
    }
}
