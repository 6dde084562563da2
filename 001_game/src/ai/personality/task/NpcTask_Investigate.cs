/*
 * Task to investigate a location, with a wanted entity and a count; it reports the Investigate
 * mode.
 */
using game.ai.entity;
using game.mono.data;
using UnityEngine;

namespace game.ai.personality.task
{
    class NpcTask_Investigate : NpcTask
    {
        public IModelEntity wanted;
        public Vector3 location;
        public int count;

        public override ActionMode type => ActionMode.Investigate;
    }
}
