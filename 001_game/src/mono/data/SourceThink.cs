using System;
using game.ai.personality;
using game.mono.ai;

namespace game.mono.data {

    /// <summary>
    /// The personality tree an entity thinks with in one phase.
    /// </summary>
    [Serializable]
    public class SourceThink {
        public ThinkPhase phase;
        public TreeSource<PersonalityRoot> source;
    }
}
