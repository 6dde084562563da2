/*
 * Alarm message from a caller to an NPC receiver. Notify queues it only when both are active, the
 * receiver is an NPC whose think collection handles alarms, and the receiver is idle. It then
 * switches the receiver to ReceiveAlarm mode.
 */
using game.ai.entity;
using game.manager;
using game.mono.data;

namespace game.ai.personality.message
{
    public sealed class Message_Alarm : MessageEvent
    {
        public IModelEntity caller;
        public IModelEntity receiver;
        public IModelEntity wanted;
        public UnityEngine.Vector3 location;
        public Status status;
        public override bool Notify()
        {
            if (!caller.active)
                return false;
            if (!receiver.active)
                return false;
            if ((receiver.entityType & EntityType.Npc) == 0)
                return false;
            var collection = receiver.thinkCollection;
            if (collection == null)
                return false;
            if (!collection.Contains(ThinkPhase.ReceiveAlarm))
                return false;

            if (receiver.mode != ActionMode.Idle && receiver.mode != ActionMode.IdleSelected)
                return false;

            MessageManager.AddEvent(this);
            // Changing the mode also makes later alarms or help requests in the same frame fail
            // the idle check.
            receiver.mode = ActionMode.ReceiveAlarm;

            return true;
        }
    }
}
