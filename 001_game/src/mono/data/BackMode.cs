/*
 * Flag bits for returning: to the birth point, to the end point of a behaviour, and caching the
 * current behaviour. They can be combined.
 */
using System;
using System.ComponentModel;

namespace game.mono.data {

    [Flags]
    public enum BackMode {
        [Description("返回出生点")]
        BackBirth = 1 << 0,
        [Description("返回行为结束点")]
        BackTree = 1 << 1,
        [Description("保存当前行为")]
        Cache = 1 << 2,

    }
}
