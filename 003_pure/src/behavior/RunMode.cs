/*
 * Sets the run policy. Forever is 0 and Once is explicitly 2, so no member has the value 1.
 */
using System.ComponentModel;

namespace pure.behavior {
    public enum RunMode {
        [Description("永久")]
        Forever,

        [Description("一次")]
        Once = 2
    }
}
