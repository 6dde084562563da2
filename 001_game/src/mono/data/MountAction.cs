/*
 * Mount transitions: get on, get off, or pass by, with implicit values 0 to 2.
 */
using System.ComponentModel;

namespace game.mono.data {
    public enum MountAction {
        [Description("上坐骑")]
        OnMount,
        [Description("下坐骑")]
        OffMount,
        [Description("路过")]
        ByPass,

    }
}
