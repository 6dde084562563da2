/*
 * Sets the jump-path policy for path in a navigator's nav scene, using direction dir. A missing
 * navigator or nav scene is skipped, and the action still completes in one step.
 */
using pure.behavior;
using pure.database.tree;
using pure.physic;
using pure.utils.memory;

namespace game.ai.scenetree
{
    [TreeAttribute("scene:setJumpPath")]
    public sealed class SceneAct_SetJumpPath : SceneActBase
    {
        public int navId;
        public int path;
        public NavDirection dir;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            var nav = GameObjectUtils.InstanceIdToObject<game.physic.Navigator_Dll>(navId);
            // Both the object and its navScene must exist before the policy is set.
            if (nav && nav.navScene != null)
            {
                nav.navScene.SetJumpPathPolicy(path, dir);
            }

            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
        }
    }
}
