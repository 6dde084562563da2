/*
 * Binds the library's sequence, sequence-selector, parallel and parallel-selector composites to
 * scene act input and output, each registered under its own scene tree key so scene trees can use
 * them as nodes; none adds behaviour of its own.
 */
using pure.behavior;
using pure.database.tree;

namespace game.ai.scenetree
{
    [Tree("scene:seq")]
    public sealed class SceneComposite_Sequence : BehaviorTree_Sequence<SceneInput, SceneOutput>
    {
        public SceneComposite_Sequence()
        {
        }
    }

    [Tree("scene:seq_sel")]
    public sealed class SceneComposite_SequenceSelector : BehaviorTree_SequenceSelector<SceneInput, SceneOutput>
    {
        public SceneComposite_SequenceSelector()
        {
        }
    }

    [Tree("scene:pal")]
    public sealed class SceneComposite_Parallel : BehaviorTree_Parallel<SceneInput, SceneOutput>
    {
        public SceneComposite_Parallel()
        {
        }
    }

    [Tree("scene:pal_sel")]
    public sealed class SceneComposite_ParallelSelector : BehaviorTree_ParallelSelector<SceneInput, SceneOutput>
    {
        public SceneComposite_ParallelSelector()
        {
        }
    }
}
