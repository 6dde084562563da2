/*
 * Scene-tree action that looks up the machine file named by `machine` and, if it is found, makes
 * it the source of the host's runtime controller, completing in the same call.
 */
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace game.ai.scenetree
{
    [Tree ("scene:changeCpx")]
    public sealed class SceneAct_ChangeCpx : SceneActBase
    {
        public string machine;

        protected override void OnStart (SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext> (input);
            ctx.status = CompStatus.COMPLETE;
            CpxController res;
            // A name that fails the lookup is ignored, and the action still succeeds.
            if (MachineFileUtils.TryGet (machine, out res))
            {
                input.host.runtimeController.ChangeSource (res);
            }
        }

        protected override BehaviorStatus OnUpdate (SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext> (input);
            return ctx.status == CompStatus.RUNING ? BehaviorStatus.Running : BehaviorStatus.Success;
        }
    }
}
