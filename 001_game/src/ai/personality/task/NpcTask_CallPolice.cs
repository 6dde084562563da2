/*
 * Call-police task holding a wanted entity, a location and a count; it uses the base Execute.
 */
using game.ai.entity;
using game.mono.data;
using pure.utils.json;
using UnityEngine;

namespace game.ai.personality.task
{
    class NpcTask_CallPolice : NpcTask
    {
        public IModelEntity wanted;

        public override ActionMode type => ActionMode.CallPolice;

        public Vector3 location;

        public int count;

    }
}
