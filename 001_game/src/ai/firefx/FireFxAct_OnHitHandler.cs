/*
 * Builds a HitProof_Tree from the controller, the sight data, this node and the current input and
 * output. It adds that object to the host's hitProofCollection and completes at once. The node
 * itself never removes the object from the collection.
 */
using game.ai.entity;
using game.mono.range;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.timeScale;

namespace game.ai.firefx
{
    [Tree("fx:on_hit_handler", ScriptUsage.Client)]
    public sealed class FireFxAct_OnHitHandler : FirefxAction
    {
        public SightData sight;

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var context = GetContext<DefaultContext>(input);

            // Passing this node and the live input and output lets the handler refer back to them
            // after the node has finished.
            var ownEvent = new HitProof_Tree(input.ctrl, sight, this, input, output);

            input.host.hitProofCollection.Add(ownEvent);
            context.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
