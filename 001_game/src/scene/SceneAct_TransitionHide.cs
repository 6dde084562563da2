/*
 * Hides the transition panel stored in the entity's load data, waits while it fades, and then
 * disposes and clears the progress bar. Without a transition panel the coroutine ends at once and
 * the progress bar is left in place.
 */
using game.mediator;
using pure.behavior;
using pure.stateMachine.machine;
using System.Collections;

namespace game.scene
{
    [CpxAction("sce:hide_transition")]
    public class SceneAct_TransitionHide : CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            input.GetEntity<SceneEntity>().Print("SceneAct_TransitionHide OnStart");
            GetContext<RpxProgress>(input).Start(process(input));
        }
        private static IEnumerator process(CpxInput input)
        {
            var scene = input.GetEntity<SceneEntity>();
            var ld = scene.loadData;
            var panel = ld.transitionPanel;
            if(panel != null)
            {
                panel.Hide();
                while (panel.fading)
                {
                    yield return null;
                }

                // The bar is released only after the fade finishes, and its reference is cleared
                // so it is not disposed twice.
                if(ld.progressBar != null)
                {
                    ld.progressBar.Dispose();
                    ld.progressBar = null;
                }
            }
        }
        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return GetContext<RpxProgress>(input).MoveNext();
        }
    }
}
