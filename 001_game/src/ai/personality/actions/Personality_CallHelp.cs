/*
 * Behavior-tree action that wraps an investigate task in a call-help task and makes that the next
 * task; an earlier node must already have put the investigate task in output.nextTask.
 */
using game.ai.personality.core;
using game.ai.personality.message;
using game.ai.personality.task;
using pure.behavior;
using pure.database;
using pure.database.tree;
using System;

namespace game.ai.personality.actions
{
    [TreeAttribute("person:callHelp")]
    public class Personality_CallHelp : PersonalityBase
    {
        protected override void OnStart(PersonalityInput input, PersonalityOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            ctx.status = CompStatus.COMPLETE;
        }
        protected override BehaviorStatus OnUpdate(PersonalityInput input, PersonalityOutput output)
        {
            // Without a prior NpcTask_Investigate in the output this throws instead of returning
            // Failure. The investigate task stays reachable through source.
            var task = output.nextTask as NpcTask_Investigate;
            if (task == null)
                throw new Exception("investigate task lost");
            var res = new NpcTask_CallHelp() { source = task };
            output.nextTask = res;
            return BehaviorStatus.Success;
        }
    }
}
