/*
 * Fires the next queued attack for an entity and waits until that attack is marked done or a
 * 30-second limit passes. OnStart clears the running animation flag, sets the limit and calls
 * try_fire, which notifies the skill bridge and keeps the attack as current. Each OnUpdate checks
 * for completion and calls EnterAttack on the entity data. OnStop clears current, clears temporary
 * hit proofs, unlocks the attack collection and deletes its current attack.
 */
using game.ai.entity;
using game.ai.machine.vo;
using game.ai.personality;
using game.lua;
using game.mono.data;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.utils.animation;
using pure.utils.tween;
using UnityEngine;

namespace game.ai.machine
{
    [CpxAction("h:clientAttack", ScriptUsage.GameDefined)]
    public class ClientAct_Attack : CpxAction
    {
        /// <summary>
        /// current is the attack being fired; due is the input time after which the wait is
        /// abandoned.
        /// </summary>
        private sealed class Context : RpxContext
        {
            internal AttackVO current;
            internal double due;


            internal void Clear()
            {
                current = null;
            }

            protected override void Clean()
            {
                base.Clean();
                Clear();
            }
        }

        /// <summary>
        /// Seconds a fired attack may stay unfinished; starting at time 100 gives a due time of
        /// 130.
        /// </summary>
        private const float BAD_VO_LIFE = 30;

        #region functions

        
        private static void try_fire(Context ctx, IModelEntity model)
        {
            var col = model.attackCollection;
            // Only attacks whose smode is SimpleInfo are fired here; otherwise, or when nothing is
            // queued, the action completes.
            if (col.TryGet(out var vo) && vo.smode == AttackVoInfoType.SimpleInfo)
            {
                ctx.current = vo;
                // A missing target is sent as target id 0.
                if (BridgeSkillUtils.NotifyFire(new AttackSkillMessage
                    {
                        entityId = model.id,
                        world = vo.position,
                        uuid = vo.uuid,
                        skillId = vo.skillId,
                        targetId = vo.target != null ? vo.target.id : 0,
                    })
                   )
                {
                }
                else
                {
                    // When the notify call returns false, the attack is removed and current is
                    // cleared, so the next update's move_next finds no current attack and
                    // completes.
                    ctx.status = CompStatus.COMPLETE;
                    col.Remove(vo.uuid);
                    ctx.Clear();
                }

                ctx.status = CompStatus.RUNING;

                return;
            }

            ctx.status = CompStatus.COMPLETE;
        }

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var model = input.GetEntity<IModelEntity>();
            var ctx = GetContext<Context>(input);
            ctx.status = CompStatus.RUNING;
            ctx.due = input.now + BAD_VO_LIFE;

            AnimatorSetJob job = default;
            job.SetBool(model, AnimatorType.IsRunning, false);

            try_fire(ctx, model);
        }

        private static void remove_fire(Context ctx, IModelEntity model)
        {
            ctx.Clear();
            model.hitProofCollection.ClearTemp();
            model.attackCollection.Unlock();
            model.attackCollection.DeleteCurrent();
        }
        private static void move_next(Context ctx, IModelEntity model, CpxInput input)
        {
            if (ctx.status == CompStatus.RUNING)
            {
                if (ctx.current == null)
                {
                    ctx.status = CompStatus.COMPLETE;
                    return;
                }

                // Completion, whether by done or by timeout, unlocks the collection but leaves the
                // entry itself to OnStop's DeleteCurrent.
                if (ctx.current.done || input.now >= ctx.due)
                {
                    model.hitProofCollection.ClearTemp();
                    model.attackCollection.Unlock();
                    ctx.Clear();
                    ctx.status = CompStatus.COMPLETE;
                }
            }
        }

        #endregion

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var model = input.GetEntity<IModelEntity>();
            var ctx = GetContext<Context>(input);
            move_next(ctx, model, input);
            // EnterAttack runs on every update, even after the status has turned complete.
            model.data.EnterAttack();

            return ctx.status.Get();
        }

        protected override void OnStop(CpxInput input, CpxOutput output)
        {
            var model = input.GetEntity<IModelEntity>();
            var ctx = GetContext<Context>(input);
            
            remove_fire(ctx, model);
            base.OnStop(input, output);
        }
    }
}
