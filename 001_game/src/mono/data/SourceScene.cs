using System;
using game.ai.scenetree;
using game.mono.ai;

namespace game.mono.data {

    /// <summary>
    /// The action tree an entity runs for an action type in one phase, and how it may be left.
    /// </summary>
    [Serializable]
    public class SourceScene : SourceActionCore {
        public ActionType mode;
        public ActionPhase phase;
        public BackMode backMode;

        public void ChangeSource(TreeSource<SceneActRoot> action) {
            source = action;
        }

        public override string ToString() {
            return $"{mode}/{phase}";
        }
    }
}
