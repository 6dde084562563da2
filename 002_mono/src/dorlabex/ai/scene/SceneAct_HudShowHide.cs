/*
 * Scene action that shows or hides the game objects of every HudLabel attached to the host. It
 * keeps returning Running until at least one label has a transform to toggle, then returns
 * Success.
 */
using dorlabex.entity.label;
using game.ai.scenetree;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.utils.memory;

namespace dorlabex.ai.scene
{
    public sealed class SceneAct_HudShowHide : SceneActBase
    {
        /// <summary>
        /// True activates the label objects, false deactivates them.
        /// </summary>
        public bool show;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            GetContext<Context>(input).status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            Context context = GetContext<Context>(input);
            var all = input.host.GetAttachs<HudLabel>();
            if (all.Length > 0)
            {
                for (int j = 0; j < all.Length; j++)
                {
                    var label = all[j];
                    // Labels without a transform are skipped; if none has one, the status stays
                    // running and the next update tries again.
                    if (label.transform != null)
                    {
                        GameObjectUtils.SetActive(label.transform.gameObject, show);
                        context.status = CompStatus.COMPLETE;
                    }
                }
            }

            return context.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
        }

        class Context : BTContext
        { }
    }
}
