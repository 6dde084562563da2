/*
 * How a dropped item is rotated: at random, toward an assigned direction, or following its
 * thrower.
 */
using System.ComponentModel;

namespace game.mono.data {
    public enum DropRotateMode {
        [Description("随机")]
        Random,
        [Description("指定方向")]
        Assign,
        [Description("丢弃者方向")]
        Thrower,

    }
}
