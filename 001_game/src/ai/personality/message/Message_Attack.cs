/*
 * Attack message with sideA as the attacker and sideB as the victim. Set fills both sides and
 * returns the message for chaining, and Clear empties it. Notify queues it only when both sides
 * are active.
 */
using game.ai.entity;
using game.manager;

namespace game.ai.personality.message
{
    public sealed class Message_Attack : MessageEvent
    {
        public IModelEntity sideA { get; private set; }
        public IModelEntity sideB { get; private set; }

        public Message_Attack Set(IModelEntity a, IModelEntity b)
        {
            sideA = a;
            sideB = b;
            return this;
        }

        public void Clear()
        {
            sideA = null;
            sideB = null;
        }

        public override bool Notify()
        {
            if (!sideA.active)
                return false;
            if (!sideB.active)
                return false;

            MessageManager.AddEvent(this);
            return true;
        }
    }
}
