/*
 * Base for entity messages: Notify tells whether the message was queued, and Status records a
 * receiver's answer.
 */
namespace game.ai.personality.message
{
    public abstract class MessageEvent
    {
        public abstract bool Notify();

        public enum Status
        {
            Idle,
            Accept,
            Deny,
        }
    }
}
