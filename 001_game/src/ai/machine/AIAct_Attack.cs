/*
 * Runs the entity's queued attacks through an AttackRunner, one at a time, while the action is
 * active. OnStart stops the running animation and fires the first attack. Each update either
 * restarts the attack when a newer break frame appears, or releases a finished attack and tries
 * the next one. The action fails when no FullInfo attack is available, and in Once mode also on
 * any second attempt.
 */
using game.ai.entity;
using game.ai.firefx;
using UnityEngine;
using pure.utils.animation;
using pure.behavior;
using pure.stateMachine;
using pure.database.tree;
using pure.stateMachine.machine;

namespace game.ai.machine
{
    [CpxAction("aiAttack")]
    public class AIAct_Attack : CpxAction
    {
        public Mode mode;

        private void try_fire(Context ctx, IModelEntity model)
        {
            if (mode == Mode.Once)
            {
                // count goes up on every attempt, so in Once mode the attempt made after the first
                // attack finishes ends the action with Failure.
                if (ctx.count > 0)
                {
                    ctx.status = CompStatus.FAILURE;
                    return;
                }
            }
            ctx.count++;

            var vo = model.attackCollection;
            // Only FullInfo attacks (the ones with fx lists) are handled. Any other kind fails the action.
            if (!vo.TryGet(out var v) || v.smode != game.ai.machine.vo.AttackVoInfoType.FullInfo)
            {
                ctx.status = CompStatus.FAILURE;
                return;
            }
            // breakFrame is stored so that move_next can tell when the collection's value rises
            // above it.
            ctx.frame = vo.breakFrame;
            ctx.runner = new AttackRunner();
            ctx.runner.SetEntity(model).SetVO(v).Enter();
            ctx.status = (CompStatus.RUNING);
        }
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            IModelEntity model = input.GetEntity<IModelEntity>();
            Context ctx = GetContext<Context>(input);
            ctx.status = CompStatus.RUNING;
            AnimatorSetJob job = default(AnimatorSetJob);
            job.SetBool(model, AnimatorType.IsRunning, false);
            ctx.count = 0;
            try_fire(ctx, model);
        }

        /// <summary>
        /// Besides exiting the runner, this deletes the current attack from the collection. It is
        /// used both on stop and when an attack is interrupted.
        /// </summary>
        private static void remove_fire(Context ctx, IModelEntity model)
        {
            ctx.Clear();
            model.hitProofCollection.ClearTemp();
            model.attackCollection.Unlock();
            model.attackCollection.DeleteCurrent();
        }
        private void move_next(Context ctx, IModelEntity model, double now)
        {
            if (ctx.status != CompStatus.RUNING)
            {
                return;
            }
            // A breakFrame above the stored frame interrupts the running attack. The attack is
            // removed and firing starts again, which counts as another attempt.
            if (model.attackCollection.breakFrame > ctx.frame)
            {
                remove_fire(ctx, model);
                try_fire(ctx, model);
            }
            // The runner is null here only when the re-fire above has failed.
            if (ctx.runner == null)
            {
                ctx.status = CompStatus.FAILURE;
                return;
            }
            ctx.runner.Tick(now);
            // A finished attack is unlocked but, unlike in remove_fire, not deleted. The next
            // try_fire then reads whatever the collection offers.
            if (ctx.runner.Done)
            {
                model.hitProofCollection.ClearTemp();
                model.attackCollection.Unlock();
                ctx.Clear();
                try_fire(ctx, model);
            }
        }
        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            IModelEntity model = input.GetEntity<IModelEntity>();
            Context ctx = GetContext<Context>(input);
            move_next(ctx, model, input.now);
            return ctx.status.Get();
        }
        protected override void OnStop(CpxInput input, CpxOutput output)
        {
            IModelEntity model = input.GetEntity<IModelEntity>();
            Context ctx = GetContext<Context>(input);
            remove_fire(ctx, model);
            base.OnStop(input, output);
        }

        private class Context : RpxContext
        {
            public AttackRunner runner;
            public int frame;
            public int count;
            public void Clear()
            {
                if (this.runner != null)
                {
                    this.runner.Exit();
                    this.runner = null;
                }
            }
            protected override void Clean()
            {
                base.Clean();
                this.Clear();
            }
        }

        public enum Mode
        {
            Keep,
            Once,
        }
    }
}
