/*
 * Turns a pending flee task into a call-police task that reports the same wanted entity and
 * location. The node finishes with Success in a single update.
 */
using System;
using pure.behavior;
using pure.database.tree;
using game.ai.personality.core;
using game.ai.personality.task;

namespace game.ai.personality.actions
{
    [pure.database.tree.Tree("person:callPolice")]
    public class Personality_CallPolice : PersonalityBase
    {
        /// <summary>
        /// Copied into the new task's count.
        /// </summary>
        public int count;
        protected override void OnStart(PersonalityInput input, PersonalityOutput output)
        {
            GetContext<DefaultContext>(input).status = (CompStatus.RUNING);
        }

        protected override BehaviorStatus OnUpdate(PersonalityInput input, PersonalityOutput output)
        {
            if (input.npc.nextTask is NpcTask_Flee t)
            {
                NpcTask_CallPolice c = new NpcTask_CallPolice()
                {
                    wanted = t.awayfrom,
                    location = t.location,
                    count = this.count
                };
                output.nextTask = c;
            }
            else
            {
                // Any next task that is not an NpcTask_Flee throws instead of failing the node.
                throw new Exception("call police require flee task"); 
            }
            return BehaviorStatus.Success;
        }
    }
}
