/*
 * Who may pick up a drop: solo, protected or shared, numbered 0 to 2.
 */
using System.ComponentModel;

namespace game.mono.data {
    public enum DropPickPolicy {
        [Description("专享")]
        Solo,
        [Description("保护")]
        Protected,
        [Description("共享")]
        Share,
    }
}
