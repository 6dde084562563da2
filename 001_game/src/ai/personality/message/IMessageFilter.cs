/*
 * A predicate over messages; it is contravariant in T, so a filter for MessageEvent also serves
 * its subtypes.
 */
namespace game.ai.personality.message
{
    public interface IMessageFilter<in T> where T : MessageEvent
    {
        bool Check(T val);
    }
}
