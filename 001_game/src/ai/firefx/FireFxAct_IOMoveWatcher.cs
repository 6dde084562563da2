/*
 * Waits until the host holds a Move operation and then completes; if one is already present in
 * OnStart, the node completes without waiting. A null host counts as not moving, so the node keeps
 * reporting Running.
 */
using game.ai.entity;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;

namespace game.ai.firefx
{
    [Tree("fx:iomovewatcher", ScriptUsage.PluginExecute)]
    public sealed class FireFxAct_IOMoveWatcher : FirefxAction
    {
        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            if (running(input.host))
            {
                ctx.status = CompStatus.COMPLETE;
            }
            else
            {
                ctx.status = CompStatus.RUNING;
            }
        }

        bool running(IModelEntity host)
        {
            if (host == null) return false;
            // Only the presence of the operation is tested; its value is discarded.
            return host.operation.TryGet(OperationCode.Move, out _);
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                if (running(input.host))
                {
                    ctx.status = CompStatus.COMPLETE;
                }
            }

            if (ctx.status != CompStatus.RUNING)
                return BehaviorStatus.Success;
            return BehaviorStatus.Running;
        }
    }
}
