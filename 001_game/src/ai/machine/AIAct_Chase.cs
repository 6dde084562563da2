/*
 * Chases one of the entity's targets until it is within attack range of its next queued attack.
 * Start completes at once when there is no target or it is already in range. Otherwise it sets the
 * IsRunning animator flag and starts a ChaseRunner that uses the Context for both destination and
 * arrival. Normally the destination is the target's current position; after a BlockOut retry,
 * calc_block picks a detour point beside the chaser. Clean writes the target's last position into
 * the next attack, and OnStop clears IsRunning.
 */
using game.ai.entity;
using game.ai.machine.vo;
using game.ai.runner;
using game.manager;
using game.physic;
using pure.behavior;
using pure.database.tree;
using pure.physic;
using pure.stateMachine.machine;
using pure.utils.animation;
using pure.utils.memory;
using pure.utils.mathTools;
using UnityEngine;

namespace game.ai.machine
{
    [CpxAction("ai:chaseTarget")]
    public class AIAct_Chase : CpxAction
    {
        /// <summary>
        /// interval and threshold are passed to the ChaseRunner; target selects which entry of the
        /// entity's targets is chased.
        /// </summary>
        public float interval;
        public float threshold;
        public TargetType target;

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            GetContext<Context>(input).Start(input, this);
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            Context ctx = GetContext<Context>(input);
            ctx.OnUpdate(input.now);
            return ctx.status.Get();
        }

        /// <summary>
        /// Clears the running animation however the chase ended, since Start set it only when a
        /// chase began.
        /// </summary>
        protected override void OnStop(CpxInput input, CpxOutput output)
        {
            base.OnStop(input, output);
            new AnimatorSetJob
                { }.SetBool(input.entity as IModelEntity, AnimatorType.IsRunning, false);
        }

        private class Context : RpxContext, IArriveDeterminat, IDestinyCaculator
        {
            private ChaseRunner _runner;
            private IModelEntity _target;
            private int _tryCount;
            private int _dirCount;
            private TryDirection _tryDir;
            private IModelEntity _model;

            internal void Start(CpxInput input, AIAct_Chase def)
            {
                _model = input.GetEntity<IModelEntity>();
                _target = _model.targets.Get(def.target);
                if (_target == null)
                {
                    status = CompStatus.COMPLETE;
                    return;
                }
                // With no queued attack, Start uses 2 as the range, so a target 1.5 away completes
                // without moving. IsArrive, however, never reports arrival without an attack.
                float range = _model.attackCollection.next?.maxRange ?? 2f;
                if (_model.DistanceTo(_target) <= range)
                {
                    status = CompStatus.COMPLETE;
                    return;
                }
                _tryCount = 0;
                _dirCount = 0;
                new AnimatorSetJob
                {
                }.SetBool(_model, AnimatorType.IsRunning, true);
                _runner = ChaseRunner.Get().Set(_model, _target).SetDestinyCalculator(this).SetReachCheck(this)
                    .Set(def.interval, def.threshold, true);
                _runner.Enter();
                status = CompStatus.RUNING;
            }

            internal void OnUpdate(double now)
            {
                if (status != CompStatus.RUNING)
                {
                    return;
                }
                // The chase ends only when the runner reports Done.
                _runner.Tick(now);
                if (_runner.Done)
                {
                    status = CompStatus.COMPLETE;
                }
            }

            private void clear_runner()
            {
                if (_runner != null)
                {
                    _runner.Exit();
                    _runner = null;
                }
            }

            /// <summary>
            /// Copies the target's position into the next attack before the target reference is
            /// dropped.
            /// </summary>
            protected override void Clean()
            {
                AttackVO attack = _model.attackCollection.next;
                if (attack != null && _target != null)
                {
                    attack.position = _target.position;
                }
                _target = null;
                clear_runner();
            }

            public bool IsArrive()
            {
                AttackVO attack = _model.attackCollection.next;
                if (attack == null)
                {
                    return false;
                }
                return _model.DistanceTo(_target) <= attack.maxRange;
            }

            void IArriveDeterminat.PathDestiniy(Vector3 dst)
            {
            }

            /// <summary>
            /// Only BlockOut retries take the detour path; every other retry aims straight at the
            /// target.
            /// </summary>
            public Vector3 Caculate(ChaseRetry retry)
            {
                if (retry != ChaseRetry.BlockOut)
                {
                    return calc_normal();
                }
                return calc_block();
            }

            /// <summary>
            /// 正常追击 直接追目标当前位置
            /// </summary>
            private Vector3 calc_normal()
            {
                return _target.position;
            }

            /// <summary>
            /// 被挡死时 按目标周边物体在追击方向左右的分布选绕行侧
            /// 在侧向偏移点附近随机取一个位置
            /// </summary>
            private Vector3 calc_block()
            {
                IAoi aoi = SceneCenter.aoi;
                if (aoi == null)
                {
                    return _target.position;
                }
                Vector3 tgt = _target.position;
                // 搜集目标周边物体
                Vector2 fsf_sect = Vector2.one * 5;
                // A 10 by 10 square centred on the target, since the half-size is 5 on each axis.
                Rect fsf_area = new Rect(tgt.ToVec2() - fsf_sect, fsf_sect * 2);
                // The chase heading runs from the chaser to the target in the ground plane.
                Vector2 fsf_heading = (tgt - _model.position).ToVec2();
                using RecycleListVO<IModelEntity> fsf_wrapper = new RecycleListVO<IModelEntity>();
                var fsf_list = fsf_wrapper.list;
                aoi.GetObjectInArea(fsf_area, fsf_list);
                // Starts at 2 squared and grows to the largest squared distance from the target
                // among neighbours. The radius is therefore at least 2; neighbours at distances 1
                // and 3 give 9 and then a radius of 3.
                float calcCircR = 2f.Sqr();
                int fsf_leftC = 0, fsf_rightC = 0;
                Vector3 me = _model.position;
                for (int i = 0; i < fsf_list.Count; i++)
                {
                    var item = fsf_list[i];
                    if (item == _model || item == _target)
                    {
                        continue;
                    }
                    Vector3 d = tgt - item.position;
                    Vector2 d2 = d.ToVec2();
                    float sd = d.sqrMagnitude;
                    if (sd > calcCircR)
                    {
                        calcCircR = sd;
                    }
                    // With d pointing from the neighbour to the target, a negative dot means the
                    // neighbour lies past the target, so it is not counted for either side.
                    if (VectorMath.Dot(d2, fsf_heading) < 0)
                    {
                        continue;
                    }
                    if (VectorMath.Cross((item.position - me).ToVec2(), fsf_heading) < 0)
                    {
                        fsf_leftC++;
                    }
                    else
                    {
                        fsf_rightC++;
                    }
                }
                calcCircR = Mathf.Sqrt(calcCircR);
                // bias becomes the unit vector perpendicular to the chase direction in the ground
                // plane.
                Vector3 bias = (tgt - _model.position);
                Vector3 biasA = new Vector3(-bias.z, 0, bias.x);
                bias = biasA.normalized;
                // The first try goes to the side with fewer counted neighbours, and ties pick
                // Left. After more than four tries on one side, the side flips and the per-side
                // count restarts.
                if (_tryCount == 0)
                {
                    _tryDir = fsf_leftC > fsf_rightC ? TryDirection.Right : TryDirection.Left;
                }
                else if (_dirCount > 4)
                {
                    _tryDir = _tryDir == TryDirection.Left ? TryDirection.Right : TryDirection.Left;
                    _dirCount = 0;
                }
                _tryCount++;
                _dirCount++;
                if (_tryDir == TryDirection.Right)
                {
                    bias *= -1;
                }
                // The detour centre sits radius units sideways from the chaser, not from the
                // target.
                Vector3 center = bias * calcCircR + _model.position;
                // A random offset is added to the centre, with angle pi plus twice nextRandom and
                // length nextRandom.
                float r = Mathf.PI + _model.nextRandom * 2;
                float rr = _model.nextRandom;
                bias = new Vector3(Mathf.Cos(r), 0, Mathf.Sin(r)) * rr;
                biasA = center + bias;
                return biasA;
            }

            /// <summary>
            /// 上次的尝试方向
            /// </summary>
            private enum TryDirection
            {
                Left,
                Right
            }
        }
    }
}
