/*
 * Runs an NPC's call-police task by asking nearby entities one at a time. It collects every other
 * idle entity that can think ReceiveAlarm, sorts them by distance from the caller and tries them
 * in that order, up to the task's count. For each candidate, a ChaseRunner moves the caller within
 * threshold, an optional CallPolice scene act plays, and a Message_Alarm with the task's location
 * is sent. Accept completes the action. A deny, a failed notify or an invalid candidate moves on
 * to the next, and running out of candidates also completes. The Context doubles as the runner's
 * arrival check and destination source.
 */
using System;
using System.Collections.Generic;
using game.ai.entity;
using game.ai.personality;
using game.ai.personality.message;
using game.ai.personality.task;
using game.ai.runner;
using game.ai.scenetree;
using game.manager;
using game.mono.data;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine.machine;
using UnityEngine;

namespace game.ai.machine
{
    /// <summary>
    /// 呼叫巡逻 -> 找到所有可接警npc 按距离排序 -> 按序追赶巡逻
    /// 到约定距离 播放动作集 发消息 等待接受或拒绝
    /// </summary>
    [CpxAction("ai:callPolice")]
    public class AIAct_CallPolice : CpxAction
    {
        /// <summary>
        /// interval and threshold both go to the ChaseRunner; threshold is also the distance at
        /// which the caller counts as having reached a candidate.
        /// </summary>
        public float interval;
        public float threshold;

        /// <summary>
        /// Shared by all instances; its pos is overwritten with the caller's position right before
        /// each sort.
        /// </summary>
        private static readonly DistanceComprare s_compare = new DistanceComprare();

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            GetContext<Context>(input)
                .Start(input.GetEntity<IModelEntity>(), this);
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            Context ctx = GetContext<Context>(input);
            ctx.Tick(input.now);
            return ctx.status.Get();
        }

        private class Context : RpxContext, IArriveDeterminat, IDestinyCaculator
        {
            private ChaseRunner _runner;
            private NpcTask_CallPolice _task;
            private Phase _phase;
            private Aux_Npc _npc;
            private int _agentIndex;
            private Message_Alarm _message;
            private IModelEntity _current;
            private SceneActRunner_Normal _act;
            private IModelEntity _model;
            private AIAct_CallPolice _cpx;
            private List<IModelEntity> _agents = new List<IModelEntity>();

            /// <summary>
            /// Throws when the entity has no Aux_Npc or no call-police task; with no candidates the
            /// action completes at once.
            /// </summary>
            internal void Start(IModelEntity model, AIAct_CallPolice c)
            {
                _model = model;
                _cpx = c;
                _npc = model.data as Aux_Npc;
                if (_npc == null)
                {
                    throw new Exception(model.name + " Aux_Npc Lost");
                }
                _task = _npc.nextTask as NpcTask_CallPolice;
                if (_task == null)
                {
                    throw new Exception("call police task losted");
                }
                find_agent();
                if (_agents.Count > 0)
                {
                    _agentIndex = 0;
                    status = CompStatus.RUNING;
                    move_to_next();
                }
                else
                {
                    status = CompStatus.COMPLETE;
                }
            }

            /// <summary>
            /// Candidates exclude the caller, inactive or non-idle entities, and any entity lacking
            /// the ReceiveAlarm think phase. Sorting is skipped for zero or one entry.
            /// </summary>
            private void find_agent()
            {
                _agents.Clear();
                EntityManager.Foreach<IModelEntity>(a =>
                {
                    if (a != _model && !is_invalid(a) && a.thinkCollection.Contains(ThinkPhase.ReceiveAlarm))
                    {
                        _agents.Add(a);
                    }
                });
                if (_agents.Count > 1)
                {
                    s_compare.pos = _model.position;
                    _agents.Sort(s_compare);
                }
            }

            /// <summary>
            /// The index also counts skipped candidates against the task's count. For example, with
            /// count 2 and agents A, B, C where A has turned busy, only B is tried and C never is.
            /// </summary>
            private void move_to_next()
            {
                remove_runner();
                while (true)
                {
                    // Hitting either the end of the list or the task's count finishes the action,
                    // whether or not anyone accepted.
                    if (_agentIndex >= _agents.Count || _agentIndex >= _task.count)
                    {
                        status = CompStatus.COMPLETE;
                        return;
                    }
                    _current = _agents[_agentIndex];
                    if (!is_invalid(_current))
                    {
                        break;
                    }
                    _agentIndex++;
                }
                // A candidate already within threshold gets the message directly, without a chase
                // or the scene act.
                if (_current.DistanceTo(_model) <= _cpx.threshold)
                {
                    // 直接就在范围内
                    send_message();
                    return;
                }
                _runner = ChaseRunner.Get()
                    .Set(_model, _current)
                    .SetDestinyCalculator(this)
                    .SetReachCheck(this)
                    .Set(_cpx.interval, _cpx.threshold, true);
                _runner.Enter();
                _phase = Phase.Goto;
            }

            /// <summary>
            /// Goto chases and checks for arrival, Play waits for the scene act's completion event,
            /// and Wait polls the sent message. Any other phase value throws.
            /// </summary>
            internal void Tick(double now)
            {
                if (status != CompStatus.RUNING)
                {
                    return;
                }
                switch (_phase)
                {
                    case Phase.Goto:
                        // A candidate that becomes inactive or leaves idle mode mid-chase is
                        // dropped for the next one.
                        if (is_invalid(_current))
                        {
                            _agentIndex++;
                            move_to_next();
                            return;
                        }
                        _runner.Tick(now);
                        // Arrival here uses strict less-than, while move_to_next's direct-send
                        // check uses less-or-equal.
                        if (_runner.Done || _model.DistanceTo(_current) < _cpx.threshold)
                        {
                            // 追上之后不是立刻求救 会先播一段动作集
                            if (!play())
                            {
                                send_message();
                            }
                        }
                        break;
                    case Phase.Play:
                        if (_act != null)
                        {
                            _act.Tick(now);
                        }
                        break;
                    case Phase.Wait:
                        // While waiting, only inactivity drops the candidate; a change of mode is
                        // not checked in this phase.
                        if (!_current.active)
                        {
                            _agentIndex++;
                            move_to_next();
                            return;
                        }
                        switch (_message.status)
                        {
                            case MessageEvent.Status.Idle:
                                break;
                            case MessageEvent.Status.Accept:
                                status = CompStatus.COMPLETE;
                                break;
                            case MessageEvent.Status.Deny:
                                _agentIndex++;
                                move_to_next();
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            /// <summary>
            /// Returns false when no CallPolice scene act with a root exists; the caller then sends
            /// the message immediately.
            /// </summary>
            private bool play()
            {
                if (!_model.actionCollection.TryGet(ActionType.CallPolice, ActionPhase.Normal, out SourceScene action)
                    || action.root == null)
                {
                    return false;
                }
                _phase = Phase.Play;
                _act = new SceneActRunner_Normal(action.root);
                _act.SetEntity(_model);
                _act.completeEvent.AddListener(on_tree_done);
                _act.Enter();
                return true;
            }

            /// <summary>
            /// When the scene act finishes, it is exited before the message goes out.
            /// </summary>
            private void on_tree_done(SceneActRunnerBase r)
            {
                remove_tree();
                send_message();
            }

            private void remove_tree()
            {
                if (_act != null)
                {
                    _act.Exit();
                    _act = null;
                }
            }

            private void remove_runner()
            {
                if (_runner != null)
                {
                    _runner.Exit();
                    _runner = null;
                }
            }

            /// <summary>
            /// If Notify fails, the next candidate is tried at once, which may lead straight back
            /// here through move_to_next.
            /// </summary>
            private void send_message()
            {
                remove_runner();
                _message = new Message_Alarm
                {
                    caller = _model,
                    location = _task.location,
                    receiver = _current
                };
                if (_message.Notify())
                {
                    _phase = Phase.Wait;
                }
                else
                {
                    _agentIndex++;
                    move_to_next();
                }
            }

            /// <summary>
            /// Resets every field, so a pooled Context starts the next run with an empty candidate
            /// list at index zero.
            /// </summary>
            private void clear()
            {
                remove_runner();
                remove_tree();
                _message = null;
                _agents.Clear();
                _agentIndex = 0;
                _task = null;
                _npc = null;
                _phase = Phase.Goto;
                _model = null;
                _cpx = null;
            }

            protected override void Clean()
            {
                base.Clean();
                clear();
            }

            /// <summary>
            /// Null, inactive, or any mode other than Idle and IdleSelected makes an entity
            /// unusable as a candidate.
            /// </summary>
            private static bool is_invalid(IModelEntity agent)
            {
                if (agent == null || !agent.active)
                {
                    return true;
                }
                return agent.mode != ActionMode.Idle && agent.mode != ActionMode.IdleSelected;
            }

            /// <summary>
            /// The chase runner's arrival test uses the same threshold as Tick.
            /// </summary>
            public bool IsArrive()
            {
                return _model.DistanceTo(_current) < _cpx.threshold;
            }

            void IArriveDeterminat.PathDestiniy(Vector3 dst)
            {
            }

            /// <summary>
            /// 追当前位置
            /// </summary>
            public Vector3 Caculate(ChaseRetry retry)
            {
                return _current.position;
            }
        }

        /// <summary>
        /// Goto chases the candidate, Play runs the scene act, and Wait waits for the alarm reply.
        /// </summary>
        private enum Phase
        {
            Goto,
            Play,
            Wait
        }
    }
}
