/*
 * Base NPC task: Execute sets the entity mode to the task type and stores the task as nextTask on
 * Aux_Npc data.
 */
using game.ai.entity;
using game.mono.data;
using pure.utils.json;

namespace game.ai.personality.task
{
    public abstract class NpcTask
    {
        public abstract ActionMode type { get; }

        public virtual void Execute(IModelEntity entity)
        {
            entity.mode = type;
            if (entity.data is Aux_Npc aux)
            {
                aux.nextTask = this;
            }
        }
    }
}
