/*
 * Attack task: Execute sets attack mode and the current target, and skips the base step that
 * stores nextTask.
 */
using game.ai.entity;
using game.mono.data;
using pure.utils.json;

namespace game.ai.personality.task
{
    sealed class NpcTask_Attack : NpcTask
    {
        public IModelEntity target;
        
        public override ActionMode type => ActionMode.Attack;
        
        public override void Execute(IModelEntity npc)
        {
            npc.mode = ActionMode.Attack;
            npc.targets.Set(TargetType.Current, target);
        }
    }
}
