/*
 * Call-help task whose wanted entity is read through the investigate task it came from.
 */
using game.ai.entity;
using game.mono.data;
using pure.utils.json;

namespace game.ai.personality.task
{
    sealed class NpcTask_CallHelp : NpcTask
    {
        public NpcTask_Investigate source;
        
        public IModelEntity wanted => source.wanted;

        public override ActionMode type => ActionMode.CallHelp;
    }
}
