/*
 * Runs an npc's investigate task. The first leg walks to the task's location, and each later leg
 * goes to a random point in the npc's investigate range, until the task's count of legs is done.
 * On every tick it also checks whether the task's wanted entity is in sight; if so, it queues an
 * attack on that entity, switches the npc mode to the task's type and completes. Legs use pooled
 * RVO runners, and a finished runner is replaced by a new one.
 */
using game.ai.entity;
using game.ai.personality.task;
using game.ai.runner;
using game.mono.range;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace game.ai.machine
{
    [CpxAction("ai:investigate")]
    public class AIAct_Investage : CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.Start(input.GetEntity<IModelEntity>());
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.Tick(input.now);
            return ctx.status.Get();
        }

        private class Context : RpxContext
        {
            private Aux_Npc _npc;
            private GotoPositionRunner_RVO _runner;
            private NpcTask_Investigate _task;

            private int _count;
            private Range_Npc _range;
            private IModelEntity _model;
            internal void Start(IModelEntity model)
            {
                _model = model;
                _npc = model.data as Aux_Npc;
                if (_npc == null) {
                    throw new System.Exception(model.name + " Aux_Npc Lost");
                }

                _task = _npc.nextTask as NpcTask_Investigate;
                _count = 0;

                // An npc without an investigate range throws at start.
                if (!_npc.TryGetRange(NpcRangeUsage.Investigate, out _range)) {
                    throw new System.Exception(model.name + " No investigate range setting found");
                }

                status = CompStatus.RUNING;
                // The first leg starts immediately; a task count of 0 completes here.
                move_next();
            }

            internal void Tick(double now)
            {
                if (status != CompStatus.RUNING) return;
                if (_runner!=null) {
                    _runner.Tick(now);
                    if (_runner.Done) {
                        // For example, with count 3, legs 0, 1 and 2 run; when the third is Done,
                        // _count becomes 3 and move_next completes.
                        _count++;
                        move_next();
                    }
                }

                // The sight check still runs on the tick where the last leg completed, so a
                // sighting then still queues an attack.
                if (_npc.sight.InSight(_model, _task.wanted, SightWork.CanSee)) {
                    _npc.nextTask = new NpcTask_Attack{target = _task.wanted};
                    _model.mode = _task.type;
                    status = CompStatus.COMPLETE;
                }
            }

            private void remove_runner()
            {
                if (_runner!=null) {
                    _runner.Exit();
                    _runner = null;
                }
            }

            private void move_next()
            {
                remove_runner();
                if (_count >= _task.count) {
                    status = CompStatus.COMPLETE;
                    return;
                }

                // The random point is drawn around the npc's current position.
                var pos = _count == 0 ? _task.location : _range.GetRandomPosition(_model.position);
                _runner = GotoPositionRunner_RVO.Get();
                _runner.Set(_model, pos);
                _runner.Enter();
            }

            protected override void Clean()
            {
                remove_runner();
            }
        }
    }
}
