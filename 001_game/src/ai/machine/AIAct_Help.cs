/*
 * Drives an npc through its pending go-help task. Start fetches the task from the npc data. Update
 * walks toward the caller with a pooled RVO runner, rebuilding the runner whenever it finishes or
 * the retarget time passes. Once close enough, it runs an attack against the task's wanted entity
 * if there is one, then completes.
 */
using game.ai.entity;
using game.ai.runner;
using pure.behavior;
using pure.stateMachine;
using pure.stateMachine.machine;
using UnityEngine;
using System;
using game.ai.personality.task;
using pure.database.tree;

namespace game.ai.machine
{
    [CpxAction("ai:help")]
    public class AIAct_Help : CpxAction
    {
        public float interval;
        public float threshold;

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.Start(input.GetEntity<IModelEntity>(), this);
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.Tick(input.now);
            return ctx.status.Get();
        }

        /// <summary>
        /// Walks to the entity that asked for help, setting out again every interval seconds as it
        /// moves; within threshold of it the npc turns on the entity it was called against. A
        /// caller that is gone ends the help.
        /// </summary>
        private class Context : RpxContext
        {
            private IModelEntity _model;
            private AIAct_Help _cpx;
            private NpcTask_GoHelp _task;
            private GotoPositionRunner_RVO _runner;
            private double _retime;

            internal void Start(IModelEntity model, AIAct_Help cpx)
            {
                _model = model;
                _cpx = cpx;
                // The help task must already be queued as the npc's next task; an entity without
                // npc data, or with another task type, throws.
                _task = (model.data as Aux_Npc)?.nextTask as NpcTask_GoHelp;
                if (_task == null)
                {
                    throw new Exception(model.name + " help task lost");
                }

                // A zero retime together with a null runner makes the first Tick start a runner at
                // once.
                _retime = 0;
                status = CompStatus.RUNING;
            }

            internal void Tick(double now)
            {
                if (status != CompStatus.RUNING) return;
                var caller = _task.helpTarget;
                if (caller == null || !caller.active)
                {
                    remove_runner();
                    status = CompStatus.COMPLETE;
                    return;
                }

                // Distance is checked before moving, so an npc that starts within threshold
                // completes on its first Tick without moving.
                if (_model.DistanceTo(caller) <= _cpx.threshold)
                {
                    remove_runner();
                    if (_task.wanted != null)
                    {
                        // The attack replaces the help task as the npc's next task and is executed
                        // immediately.
                        var attack = new NpcTask_Attack {target = _task.wanted};
                        ((Aux_Npc) _model.data).nextTask = attack;
                        attack.Execute(_model);
                    }

                    status = CompStatus.COMPLETE;
                    return;
                }

                // Rebuilds the path toward the caller's current position. For example, with
                // interval 2 at now 10, retime becomes 12, so a moving caller is re-targeted about
                // every two seconds.
                if (_runner == null || _runner.Done || now >= _retime)
                {
                    remove_runner();
                    // The clamp keeps the retarget period at 0.1 or more, so a zero or negative
                    // interval does not rebuild on every tick.
                    _retime = now + Mathf.Max(_cpx.interval, 0.1f);
                    _runner = GotoPositionRunner_RVO.Get();
                    _runner.Set(_model, caller.position);
                    _runner.Enter();
                }

                // The runner is ticked on every call, including the call that created it.
                _runner.Tick(now);
            }

            private void remove_runner()
            {
                if (_runner != null)
                {
                    _runner.Exit();
                    _runner = null;
                }
            }

            protected override void Clean()
            {
                base.Clean();
                remove_runner();
                _task = null;
                _model = null;
            }
        }
    }
}
