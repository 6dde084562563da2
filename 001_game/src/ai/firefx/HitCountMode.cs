/*
 * Two hit-counting modes, Total and Once, with values 0 and 1.
 */
using System.ComponentModel;

namespace game.ai.firefx {
    public enum HitCountMode {
        [Description("�ܴ���")]
        Total,

        [Description("��ǰ�д���")]
        Once,
    }
}
