/*
 * Whether clearing slot cooldowns picks one random slot or all of them.
 */
using System.ComponentModel;

namespace game.ai.firefx {
    public enum SlotCdClearMode {
        [Description("随机一个")]
        OneOf,

        [Description("所有")]
        All,
    }
}
