using System;
using game.ai.scenetree;
using game.mono.ai;

namespace game.mono.data {

    /// <summary>
    /// A serialized link to the component holding an action tree. A destroyed component counts as
    /// no source.
    /// </summary>
    [Serializable]
    public abstract class SourceActionCore {
        public TreeSource<SceneActRoot> source;

        public TreeSource<SceneActRoot> treeSource => source ? source : null;

        /// <summary>
        /// The parsed tree, null without a source.
        /// </summary>
        public SceneActRoot root => treeSource != null ? treeSource.GetControl() : null;

        /// <summary>
        /// Identifies the source component (0 without one): runners are cached per source.
        /// </summary>
        public int hash => treeSource != null ? treeSource.GetInstanceID() : 0;
    }
}
