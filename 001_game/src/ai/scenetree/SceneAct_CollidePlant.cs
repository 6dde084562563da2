/*
 * Scene-tree action that registers the host with the plant group found by instance id and keeps
 * running while the host is active. The Context remembers the group and the entity so that Clean
 * can remove the entity from the group when the action ends.
 */
using game.mono.plant;
using game.physic;
using pure.behavior;
using pure.database.tree;
using pure.utils.memory;
using UnityEngine;

namespace game.ai.scenetree
{
    [Tree ("scene:collidePlant")]
    public sealed class SceneAct_CollidePlant : SceneActBase
    {
        public int plant;

        class Context : BTContext
        {
            internal PlantGroup_Dll plant;
            internal IMovable       player;

            void clear ()
            {
                // Unity's bool conversion also treats a destroyed group as missing, so Remove is
                // skipped for it.
                if (plant)
                {
                    plant.Remove (player);
                }
                plant = null;
                player = null;
            }

            protected override void Clean ()
            {
                base.Clean ();
                clear ();
            }
        }

        protected override void OnStart (SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context> (input);
            ctx.status = CompStatus.RUNING;
            ctx.plant = GameObjectUtils.InstanceIdToObject<PlantGroup_Dll>(plant);
            // With no group under that id the action stays RUNING with no plant, so it still ends
            // only when the host goes inactive.
            if (!ctx.plant)
            {
                Debug.LogError (string.Format ("no plant found at {0}", plant));
                return;
            }
            ctx.plant.Insert (input.host);
            ctx.player = input.host;
        }

        protected override BehaviorStatus OnUpdate (SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context> (input);
            if (!input.host.active)
            {
                ctx.status = CompStatus.COMPLETE;
            }
            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
        }
    }
}
