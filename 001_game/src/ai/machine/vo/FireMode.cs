/*
 * Tells a normal skill fire apart from a combo-chain fire.
 */
namespace game.ai.machine.vo
{
    public enum FireMode
    {
        Normal,  // 普通技能
        Combo    // 固连技节
    }
}
