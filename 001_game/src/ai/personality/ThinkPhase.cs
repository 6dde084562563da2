/*
 * Names the points at which thinking runs, from idle through flee, alarm, help and health to after
 * each attack; Description holds display text.
 */
using System.ComponentModel;

namespace game.ai.personality
{
    public enum ThinkPhase
    {
        [Description("闲置")]
        Idle,

        [Description("逃跑前")]
        Flee,

        [Description("收到报警")]
        ReceiveAlarm,

        [Description("收到求援")]
        ReceiveHelp,

        [Description("血量考虑")]
        Health,

        [Description("每次攻击后")]
        PerAttack,
    }

}
