/*
 * Answers an attack message by setting a flee task, with sideA as the entity to flee from and
 * sideA's position at this update as the location. The node finishes with Success in a single
 * update.
 */
using System;
using pure.behavior;
using pure.database.tree;
using game.ai.personality.core;
using game.ai.personality.message;
using game.ai.personality.task;

namespace game.ai.personality.actions
{
    [pure.database.tree.Tree("person:flee")]
    public class Personality_Flee : PersonalityBase
    {
        protected override void OnStart(PersonalityInput input, PersonalityOutput output)
        {
            GetContext<DefaultContext>(input).status = (CompStatus.RUNING);
        }
        protected override BehaviorStatus OnUpdate(PersonalityInput input, PersonalityOutput output)
        {
            if (input.message is Message_Attack a)
            {
                NpcTask_Flee flee = new NpcTask_Flee()
                {
                    awayfrom = a.sideA,
                    location = a.sideA.position
                };
                output.nextTask = flee;
            }
            else
            {
                // Any other message, including no message at all, throws instead of failing the
                // node.
                throw new Exception("require Message Attack");
            }
            return BehaviorStatus.Success;
        }
    }
}
