using System;

namespace game.mono.data {

    /// <summary>
    /// The action tree run while a buff of the mode holds.
    /// </summary>
    [Serializable]
    public class SourceBuff : SourceActionCore {
        public enum UpdateMode {
            /// <summary>
            /// The tree stands in for the buff's own enter and update.
            /// </summary>
            Replace,

            /// <summary>
            /// The buff's own enter and update run beside the tree.
            /// </summary>
            WithDefault,
        }

        public BuffControlMode mode;
        public UpdateMode update;
    }
}
