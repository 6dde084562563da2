/*
 * Shows or hides a named bone of the host. When a bone is activated, an FxBulletPrefab_Dll on it
 * is played. The action always succeeds, even if no bone matches childName.
 */
using pure.behavior;
using pure.database.tree;
using pure.scene.asset;
using pure.utils.memory;

namespace game.ai.scenetree
{
    [TreeAttribute("scene:setChildActive")]
    public sealed class SceneAct_SetChildActive : SceneActBase
    {
        public string childName;
        public bool active;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            // An empty result from Select is skipped, and the action still completes.
            var bone = input.host.boneCollection.Select(childName);
            if (bone)
            {
                GameObjectUtils.SetActive(bone.gameObject, active);

                if (active)
                {
                    // Only a component on the bone itself is checked, not on its children.
                    var fxc = bone.GetComponent<FxBulletPrefab_Dll>();
                    if (fxc)
                    {
                        fxc.Play();
                    }
                }
            }

            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
