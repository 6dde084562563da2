/*
 * Shows or hides a scene object found by instance id. When the object is activated, the first
 * FxBulletPrefab_Dll in it or its children is played. The action always succeeds, even if the id
 * does not resolve.
 */
using pure.behavior;
using pure.database.tree;
using pure.physic;
using pure.scene.asset;
using pure.utils.memory;
using UnityEngine;

namespace game.ai.scenetree
{
    [TreeAttribute("scene:setGameObjectActive")]
    public sealed class SceneAct_SetGameObjectActive : SceneActBase
    {
        public int target;
        public bool active;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            // Status is set before the lookup, so the early return for a missing object still
            // completes.
            ctx.status = CompStatus.COMPLETE;
            var obj = GameObjectUtils.InstanceIdToObject<GameObject>(target);
            if (!obj)
            {
                return;
            }

            GameObjectUtils.SetActive(obj, active);
            if (active)
            {
                // The search includes the object itself and its children.
                var fxc = obj.GetComponentInChildren<FxBulletPrefab_Dll>();
                if (fxc)
                {
                    fxc.Play();
                }
            }
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
