/*
 * Behavior-tree action that turns an attack message into an attack task. OnStart marks its context
 * complete. OnUpdate reads input.message, which an earlier node such as the onHit condition or an
 * iterator must have set.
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
    [TreeAttribute("person:attack")]
    public class Personality_Attack : PersonalityBase
    {
        protected override void OnStart(PersonalityInput input, PersonalityOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            ctx.status = CompStatus.COMPLETE;
        }
        protected override BehaviorStatus OnUpdate(PersonalityInput input, PersonalityOutput output)
        {
            // A missing message, or one of another type, throws instead of returning Failure.
            // sideA becomes the target, so after onHit the host attacks whoever hit it.
            var msg = input.message as Message_Attack;
            if (msg == null)
                throw new Exception("Message attack require");
            output.nextTask = new NpcTask_Attack() { target = msg.sideA };
            return BehaviorStatus.Success;
        }
    }
}
