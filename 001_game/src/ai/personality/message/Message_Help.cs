/*
 * Help request from a caller to a receiver. Notify queues it only when both are active, the
 * receiver's think collection handles help requests, and the receiver is idle. It then moves the
 * receiver into ReceiveHelp mode, which fails the idle check for further requests until its mode
 * changes.
 */
using game.ai.entity;
using game.manager;
using game.mono.data;

namespace game.ai.personality.message
{
    public sealed class Message_Help : MessageEvent
    {
        public IModelEntity caller;
        public IModelEntity receiver;
        public IModelEntity wanted;
        public Status status;
        public override bool Notify()
        {
            if (!caller.active)
                return false;
            if (!receiver.active)
                return false;

            if (!receiver.thinkCollection.Contains(ThinkPhase.ReceiveHelp))
                return false;

            if (receiver.mode != ActionMode.Idle && receiver.mode != ActionMode.IdleSelected)
                return false;

            MessageManager.AddEvent(this);
            receiver.mode = ActionMode.ReceiveHelp;

            return true;
        }
    }
}
