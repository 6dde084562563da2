/*
 * Task to go and help an entity; it reports the Help action mode.
 */
using game.ai.entity;
using game.mono.data;
using UnityEngine;

namespace game.ai.personality.task
{
    class NpcTask_GoHelp : NpcTask
    {
        public IModelEntity helpTarget;
        public IModelEntity wanted;

        public override ActionMode type => ActionMode.Help;
    }
}
