/*
 * Answers a help message by setting a go-help task toward the caller for the same wanted entity,
 * and marks the message as accepted. The node finishes with Success in a single update.
 */
using System;
using pure.behavior;
using pure.database.tree;
using game.ai.personality.core;
using game.ai.personality.message;
using game.ai.personality.task;

namespace game.ai.personality.actions
{
    [pure.database.tree.Tree("person:goHelp")]
    public class Personality_GoHelp : PersonalityBase
    {
        protected override void OnStart(PersonalityInput input, PersonalityOutput output)
        {
            GetContext<DefaultContext>(input).status = (CompStatus.RUNING);
        }
        protected override BehaviorStatus OnUpdate(PersonalityInput input, PersonalityOutput output)
        {
            if (input.message is Message_Help h)
            {
                NpcTask_GoHelp help = new NpcTask_GoHelp();
                help.helpTarget = h.caller;
                help.wanted = h.wanted;
                output.nextTask = help;
                h.status = MessageEvent.Status.Accept;
            }
            else
            {
                // Any other message, including no message at all, throws instead of failing the
                // node.
                throw new Exception("no help message");
            }
            return BehaviorStatus.Success;
        }
    }
}
