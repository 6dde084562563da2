/*
 * Declares the node types for the personality behavior tree: an abstract base, a root that runs
 * one think step for an NPC and returns the task it picks, parallel, sequence and selector
 * composites, and a random decorator. Each concrete node is registered under a tree key string. An
 * equality comparer for ThinkPhase is included as well.
 */
using game.ai.personality.actions;
using game.ai.personality.core;
using game.ai.personality.task;
using pure.behavior;
using System.Collections.Generic;
using game.ai.entity;
using pure.database.tree;

namespace game.ai.personality
{
    public abstract class PersonalityBase : BehaviorTree<PersonalityInput, PersonalityOutput>
    {

    }
    [TreeAttribute("person:root")]
    public class PersonalityRoot : BehaviorTree_Root<PersonalityInput, PersonalityOutput>
    {
	    /// <summary>
	    /// The input and output objects are static and shared by every root instance and every
	    /// call, so calls to Update must not overlap.
	    /// </summary>
	    private static readonly PersonalityInput s_input = new PersonalityInput();
	    private static readonly PersonalityOutput s_output = new PersonalityOutput();
	    public NpcTask Update(ref ThinkVO vo)
	    {
		    try
		    {
			    // Loads the acting entity and this root into the shared input before the tree
			    // runs.
			    s_input.Set(vo.self).Set(this);
			    s_input.now = vo.now;
			    s_input.extraMessage = vo.messages;
			    s_input.debuging = vo.debug;
                // A task comes back only when the tree reports Success; any other status returns
                // null.
                return Update(s_input, s_output)== BehaviorStatus.Success ? s_output.nextTask : default;
		    }
		    finally
		    {
			    // Both objects are reset in finally, even when the tree throws, so no entity or
			    // task is left over for the next think step.
			    s_input.Reset();
			    s_output.Reset();
		    }
	    }
    }

    [Tree("pseron:pal")]
    public sealed class PersonalityComposition_Pal : BehaviorTree_Parallel<PersonalityInput,PersonalityOutput>
    {
    }

    [Tree("person:seq")]
    public sealed class PersonalityComposition_Seq : BehaviorTree_Sequence<PersonalityInput, PersonalityOutput>
    {
    }

    [Tree("person:selector")]
    public sealed class PersonalityComposition_Selector : BehaviorTree_SequenceSelector<PersonalityInput,PersonalityOutput>
    {
    }

    [Tree("person:random")]
    public sealed class PersonalityDeco_Random : BehaviorDeco_Random<PersonalityInput, PersonalityOutput>
    {
        protected override float GetRandom(PersonalityInput input)
        {
            // The roll uses the host's nextRandom value rather than a generator of its own.
            return input.host.nextRandom;
        }
    }

    class ThinkPhaseComparer : IEqualityComparer<ThinkPhase>
    {
        public bool Equals(ThinkPhase x, ThinkPhase y)
        {
            return x == y;
        }

        public int GetHashCode(ThinkPhase obj)
        {
            // Hashes by the enum's underlying integer value.
            return (int)obj;
        }
    }
}
