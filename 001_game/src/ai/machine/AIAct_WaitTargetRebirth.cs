/*
 * Waits while the entity's current target stays the same, undisposed and within chase range.
 * OnStart captures the current target and completes at once if there is none. Each OnUpdate
 * re-checks and completes on the first failed condition. For entities whose data is not Aux_Npc
 * the checks are skipped, so the action keeps running.
 */
using game.ai.entity;
using game.mono.range;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.utils.debug;
using UnityEngine;
using TargetType = game.ai.entity.TargetType;

namespace game.ai.machine
{
    [CpxAction("ai:waitTargetRebirth")]
    public sealed class AIAct_WaitTargetRebirth : CpxAction
    {
        #region ctx

        private sealed class Context : RpxContext
        {
            /// <summary>
            /// The target captured at start; later checks compare against it by reference.
            /// </summary>
            internal IModelEntity target;

            protected override void Clean()
            {
                target = null;
            }
        }

        #endregion

        #region Overridable

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            var model = input.GetEntity<IModelEntity>();


            ctx.target = model.targets.Get(TargetType.Current);

            if (ctx.target == null)
            {
                GlobalLogger.Error("target is null");
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            ctx.status = CompStatus.RUNING;
        }

        private static void check(Context ctx, IModelEntity model)
        {
            if (ctx.status != CompStatus.RUNING)
            {
                return;
            }

            if (model.data is not Aux_Npc npc)
            {
                return;
            }

            // Any switch of the current target, including to null, ends the wait.
            if (ReferenceEquals(model.targets.Get(TargetType.Current), ctx.target) == false)
            {
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            if (ctx.target.isDisposed)
            {
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            // The test uses the NPC's chase range; once the target leaves that range, the wait
            // ends.
            if (npc.InRange(ctx.target, NpcRangeUsage.Chase, false) == false)
            {
                ctx.status = CompStatus.COMPLETE;
            }
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            var model = input.GetEntity<IModelEntity>();
            check(ctx, model);
            return ctx.status.Get();
        }

        #endregion
    }
}
