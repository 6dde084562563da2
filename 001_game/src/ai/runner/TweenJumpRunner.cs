/*
 * Plays a jump along a nav path for an entity as one or more tweened groups with jump animations,
 * using a pooled runner. Get takes a runner from the pool, Set stores the entity and path, and
 * Enter splits the path into groups and starts the first one. Tick moves each group through
 * optional WAIT, tweening and IDLE end-pause states. Exit restores the entity and returns the
 * runner to the pool. Groups split at points flagged block, and the split point is shared by the
 * two groups on either side of it.
 */
using System.Collections.Generic;
using game.ai.entity;
using game.ai.machine;
using game.physic;
using pure.physic;
using pure.utils.tween;
using game.mono.range;
using pure.database.tree;
using pure.stateMachine;
using pure.ticker;
using pure.utils.animation;
using pure.utils.memory;
using UnityEngine;
using pure.utils.tween.calc;

namespace game.ai.runner
{
    public class TweenJumpRunner : IRunner, ITicker
    {
        /// <summary>
        /// Time at which the current WAIT or IDLE state ends.
        /// </summary>
        private double          _duetime = -1;
        private CompStatus      _status;
        private PathInterpolator     _interpolator = new PathInterpolator();
        private IModelEntity         _entity;
        private TweenStruct<Vector3> _tween;
        /// <summary>
        /// Mask of the last animation sent; it is reset to -1 in Enter so the first animation
        /// always triggers.
        /// </summary>
        private int                  _mode;
        private NavCppPath           _data;
        private readonly List<PathPoint[]>   _pathGroup = new List<PathPoint[]>();
        private PathPoint[]          _current;
        /// <summary>
        /// Index of the next group to run.
        /// </summary>
        private int                  _groupIndex;
        private PhysicStatus         _cache;

        public bool Done => _status == CompStatus.COMPLETE;

        public static TweenJumpRunner Get()
        {
            return RunnerPool<TweenJumpRunner>.Get();
        }

        public void Pause()
        {
            if (null != _tween)
            {
                _tween.Pause();
            }
        }

        public void Resume()
        {
            if (null != _tween)
            {
                // Resumes from the entity's own clock time.
                _tween.Resume(_entity.time.time);
            }
        }

        /// <summary>
        /// Only an IModelEntity is kept; for any other entity, _entity becomes null and the path is
        /// not stored.
        /// </summary>
        public TweenJumpRunner Set(IMovable entity, NavCppPath data)
        {
            _entity = entity as IModelEntity;
            if (null != _entity)
            {
                _data = data;
            }
            return this;
        }
        
        /// <summary>
        /// Requires Set with a model entity first. Clears the entity's physics status and flags it
        /// as jumping for the whole run.
        /// </summary>
        public void Enter()
        {
            _groupIndex = 0;
            _mode = -1;
            set_ai_parameter(_entity, true);
            _cache = _entity.physicStatus;
            _entity.physicStatus = default;
            _entity.movement = Movement.Jump;
            prepare_path_groups(_data.paths,_pathGroup);
            process_next(_entity.time.time);
        }
        
        /// <summary>
        /// WAIT moves to RUNING once its due time passes, and IDLE starts the next group once due.
        /// The tween is advanced on every call whatever the state.
        /// </summary>
        public void Tick(double now)
        {
            switch (_status)
            {
                case CompStatus.COMPLETE: 
                    break;
                case CompStatus.WAIT when now >= _duetime:
                    start_tween(now);
                    _status = CompStatus.RUNING;
                    break;
                case CompStatus.IDLE:
                {
                    if (now >= _duetime)
                    {
                        process_next(now);
                    }
                    break;
                }
            }
            
            update_tween(now);
        }

        // 当前
        private void process_next(double now)
        {
            if (_groupIndex >= _pathGroup.Count)
            {
                _status = CompStatus.COMPLETE;
                return;
            }
            // 当前一组
            _current = _pathGroup[_groupIndex++];
            // 获取第一个和最后一个节点
            var front = _current[0];
            var back = _current[_current.Length - 1];
            // 如果第一个节点存在预备动画，无论如何都播放
            if (front.hasPreset)
            {
                set_animation(front.begin);
            }
            // 如果是最后一个节点，直接跳出
            if (_groupIndex == _pathGroup.Count)
            {
                _status = CompStatus.COMPLETE;
                return;
            }
            // 面对目标
            look_at(_entity, back.ToVec3());
            // 如果起始段为行进状态，或持续时间小于或等于0时，跳到正式跳跃
            if (front.begin.move || front.begin.duration <= 0)
            {
                _status = CompStatus.RUNING;
                start_tween(now);
                return;
            }
            // 否则挂起
            _duetime = now + front.begin.duration;
            _status = CompStatus.WAIT;
        }

        /// <summary>
        /// The tween duration is the sum of the animation durations of moving points, leaving out
        /// the last point; for example, moving points of 0.2 and 0.3 followed by a last point of
        /// 0.5 give 0.5 s.
        /// </summary>
        private void start_tween(double now)
        {
            var dur = 0f;
            var wayPoints = new Vector3[_current.Length];
            for (var i = 0; i < _current.Length; i++)
            {
                var p = _current[i];
                wayPoints[i] = p.ToVec3();
                if (p.anim.move && i != _current.Length - 1)
                {
                    dur += p.anim.duration;
                }
            }
            
            _interpolator.pathType = (pure.utils.tween.EasePathType)_data.type;
            _interpolator.waypoints = wayPoints;
            _tween = new TweenStruct<Vector3>()
                .SetInterpolator(_interpolator)
                .SetStartValue(_interpolator.start)
                .SetEndValue(_interpolator.destiny)
                .SetDuration(dur)
                .SetEaseType(pure.utils.tween.EaseType.Linear)
                .Play(now);
            var first = _current[0];
            if (first.hasAnim)
            {
                set_animation(first.anim);
            }
        }
        /// <summary>
        /// Moves and turns the entity along the tween, and switches animation whenever the
        /// interpolator's segment index lands on a point that has one.
        /// </summary>
        private void update_tween(double now)
        {
            if (null == _tween) return;
            var point = _tween.Update(now);
            look_at(_entity, point);
            _entity.MoveTo(point);
            var index = _interpolator.pathIndex;
            if (index >= 0 && index < _current.Length)
            {
                var p = _current[index];
                if (p.hasAnim)
                {
                    set_animation(p.anim);
                }
            }
            if (_tween.state == TweenState.STOPPED)
            {
                _tween = null;
                var p = _current[_current.Length - 1];
                // A last point with a timed, non-moving end animation holds the entity in IDLE for
                // that time and sets its nav layer to the path's destination layer; otherwise the
                // next group starts at once.
                if (p.hasEnd && !p.end.move && p.end.duration > 0)
                {
                    set_animation(p.end);
                    _duetime = now + p.end.duration;
                    _entity.navLayer = _data.dstLayer;
                    _status = CompStatus.IDLE;
                }
                else
                {
                    process_next(now);
                }
            }
        }
        
        /// <summary>
        /// Sends the set value, the phase and a jump trigger only when the mask changes, so calling
        /// this every tick for the same point does not retrigger the jump.
        /// </summary>
        private void set_animation(PathPoint.Anim anim)
        {
            if (_entity != null)
            {
                var mask = anim.mask;
                if (mask != _mode)
                {
                    new AnimatorSetJob().SetInt(_entity, AnimatorType.SetMode, anim.set);
                    new AnimatorSetJob().SetInt(_entity, AnimatorType.PhaseMode, anim.phase);
                    new AnimatorSetJob().Trigger(_entity, AnimatorType.TriggerJump);
                    _mode = mask;
                }
            }
        }

        private static void look_at(IMovable entity, Vector3 p)
        {
            if (entity is IRotatable rotatable)
            {
                rotatable.LookAt(p);
            }
        }

        private static void set_ai_parameter(IMovable entity, bool jumping)
        {
            if (entity is IComplexEntity ce)
            {
                ce.runtimeController.GetParam().SetBool(AIMachineParameter.IS_JUMPING, jumping);
            }
        }

        private static void prepare_path_groups(IList<PathPoint> src,ICollection<PathPoint[]> to)
        {
            using (var vo = new RecycleListVO<PathPoint>())
            {
                to.Clear();
                var results = vo.list;
                for (var i = 0; i < src.Count; i++)
                {
                    var item = src[i];
                    // For example, points P0, P1 (block), P2, P3 (block) become the groups
                    // [P0,P1], [P1,P2,P3] and [P3]; a block point closes one group and also opens
                    // the next.
                    if (item.block && results.Count >= 1)
                    {
                        results.Add(item);
                        to.Add(results.ToArray());
                        results.Clear();
                        results.Add(item);   // 最后一个点不需要这么做
                    }
                    else
                    {
                        results.Add(item);
                    }
                }
                if (results.Count > 0)
                {
                    to.Add(results.ToArray());
                }
            }
        }
        
        /// <summary>
        /// Requires a live _entity. Restores the physics status and Run movement, clears all state,
        /// and releases the runner to the pool, so the caller must not use it afterwards.
        /// </summary>
        public void Exit()
        {
            _tween = null;
            set_ai_parameter(_entity, false);
            _pathGroup.Clear();
            _entity.physicStatus = _cache;
            _entity.movement = Movement.Run;
            _current = null;
            _entity = null;
            _status = CompStatus.COMPLETE;
            RunnerPool<TweenJumpRunner>.Release(this);
        }
    }
}
