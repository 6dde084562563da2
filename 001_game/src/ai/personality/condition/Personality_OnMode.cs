/*
 * Condition node that succeeds only while the host's current action mode equals the configured
 * action field, and fails otherwise.
 */
using game.ai.personality.core;
using game.mono.data;
using pure.behavior;
using pure.database;
using pure.database.tree;
using pure.utils.memory;

namespace game.ai.personality.condition
{
    /// <summary>
    /// 自己的行为状态
    /// </summary>
    [TreeAttribute("person:onMode")]
    public class Personality_OnMode : PersonalityBase
    {
        public ActionMode action;
        /// <summary>
        /// OnStart leaves the context as it is; the whole check happens in OnUpdate.
        /// </summary>
        protected override void OnStart(PersonalityInput input, PersonalityOutput output)
        {
        }
        protected override BehaviorStatus OnUpdate(PersonalityInput input, PersonalityOutput output)
        {
            if (input.host.mode != action)
                return BehaviorStatus.Failure;
            return BehaviorStatus.Success;
        }
    }
}
