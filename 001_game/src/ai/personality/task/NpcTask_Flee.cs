/*
 * Flee task holding the entity to move away from and a location.
 */
using game.ai.entity;
using game.mono.data;
using pure.utils.json;
using UnityEngine;

namespace game.ai.personality.task
{
    sealed class NpcTask_Flee : NpcTask
    {
        public IModelEntity awayfrom;
        public Vector3 location;
        public override ActionMode type => ActionMode.Flee;
    }
}
