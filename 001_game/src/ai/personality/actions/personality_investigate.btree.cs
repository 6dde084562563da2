/*
 * Turns an incoming alarm message into an investigation task: on update the node reads the alarm's
 * caller and location, hands a new investigate task to the output and marks the alarm accepted.
 */
namespace game.ai.personality.actions {
    using game.ai.personality.core;
    using pure.behavior;
    using pure.database.tree;
    using game.ai.personality.message;
    using game.ai.personality.task;

    [Tree("person:investigate")]
    public class Personality_Investigate : PersonalityBase {
        /// <summary>
        /// Copied unchanged into every investigate task this node creates.
        /// </summary>
        public int count = 1;

        protected override void OnStart(PersonalityInput input, PersonalityOutput output) {
            GetContext<pure.behavior.DefaultContext>(input).status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(PersonalityInput input, PersonalityOutput output) {
            // Any non-alarm message, including null, throws instead of returning a failure status.
            if (!(input.message is Message_Alarm msgAlarm)) {
                throw new System.Exception("no alarm message");
            } else {
                var task = new NpcTask_Investigate { wanted = msgAlarm.caller, location = msgAlarm.location, count = count };
                output.nextTask = task;
                msgAlarm.status = MessageEvent.Status.Accept;
                return BehaviorStatus.Success;
            }
        }
    }
}
