/*
 * Drives an entity to chase a target: it computes a destination, finds a path asynchronously and
 * hands the path to a PathRunner_Normal, repeating this as needed. Set, SetDestinyCalculator and
 * SetReachCheck must be called before Enter, which starts the first search. Tick then advances any
 * pending search coroutine, checks arrival, decides whether to re-plan because the target moved or
 * the entity got stuck, ticks the path runner and periodically refreshes the speed mode. Each new
 * search resets the shared _findtime, _blocktime and _find_tgt, and Exit clears state and returns
 * the instance to RunnerPool.
 */
using System.Collections;
using game.ai.auxliliary;
using game.ai.entity;
using pure.database.tree;
using pure.physic;
using pure.stateMachine;
using pure.ticker;
using pure.utils.animation;
using pure.utils.mathTools;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

namespace game.ai.runner
{
    public class ChaseRunner : IRunner, ITicker
    {
        public bool debuging;
        private IDestinyCaculator _dstCaculator;
        private IArriveDeterminat _arriveDeterminat;
        private IModelEntity _entity;
        private IModelEntity _target;
        private CompStatus _status;
        private IEnumerator _finding;
        private PathRunner_Normal _runner;
        private SpeedSource _speed = new SpeedSource();

        private float _interval;
        private float _sqr_threshold;
        private bool _retry;

        private Vector3 _find_tgt;
        private double _blocktime;
        private double _findtime;

        private bool _anim_running;

        /// <summary>
        /// Bounds for the delay before the next speed refresh; the delay is picked between them
        /// using the entity's random value.
        /// </summary>
        public Vector2 randomSpeedTimeRange = new Vector2(2.0f, 3.0f);
        /// <summary>
        /// A speed refresh happens only while the entity-to-target distance is above x and at most
        /// y.
        /// </summary>
        public Vector2 randomSpeedDistanceRange = new Vector2(2.0f, 1000.0f);

        /// <summary>
        /// Time of the next allowed speed refresh; -1 means none is scheduled, so the first check
        /// passes.
        /// </summary>
        private double _next_random_speed_time = -1.0d;

        public bool Done => _status == CompStatus.COMPLETE;

        public static ChaseRunner Get()
        {
            return RunnerPool<ChaseRunner>.Get();
        }

        public ChaseRunner Set(IModelEntity entity, IModelEntity target)
        {
            _entity = entity;
            _target = target;
            return this;
        }

        public ChaseRunner SetDestinyCalculator(IDestinyCaculator calc)
        {
            _dstCaculator = calc;
            return this;
        }

        public ChaseRunner SetReachCheck(IArriveDeterminat val)
        {
            _arriveDeterminat = val;
            return this;
        }

        public ChaseRunner Set(float interval, float threshold, bool retry)
        {
            _interval = interval;
            // Stored squared so it can be compared with sqrMagnitude; a threshold of 2 is kept as
            // 4.
            _sqr_threshold = threshold.Sqr();
            _retry = retry;
            return this;
        }

        public void Enter()
        {
            _findtime = -1.0d;
            _blocktime = -1.0d;
            _next_random_speed_time = -1.0d;
            _anim_running = false;
            new AnimatorSetJob().SetInt(_entity, AnimatorType.DirMode, 0);
            // The first search uses ChaseRetry.Start and the entity's own clock, not the tick
            // time.
            _finding = find_path(_entity.time.time, ChaseRetry.Start);
            _status = CompStatus.RUNING;
        }

        public void Tick(double now)
        {
            if (_status != CompStatus.RUNING)
            {
                return;
            }

            // While a search is pending nothing else happens; find_path clears _finding itself
            // once a runner is in place.
            if (_finding != null && _finding.MoveNext())
            {
                return;
            }

            if (_arriveDeterminat.IsArrive())
            {
                _status = CompStatus.COMPLETE;
                return;
            }

            // A new search removes the current runner, so this tick ends here.
            if (try_another_path(now))
            {
                return;
            }

            // Null until a search has produced a path.
            if (_runner == null)
            {
                return;
            }

            _runner.Tick(now);
            if (_runner.Done)
            {
                // With retry on, a finished path starts a new search as if the target moved;
                // otherwise the chase ends.
                if (_retry)
                {
                    _finding = find_path(now, ChaseRetry.TargetMove);
                }
                else
                {
                    remove_runner();
                    _status = CompStatus.COMPLETE;
                }

                return;
            }

            //random speed
            if (isvalid_random_speed(now))
            {
                fetch_speedmode(now);
            }
        }

        bool isvalid_random_speed(double now)
        {
            if (now < _next_random_speed_time)
            {
                return false;
            }

            var delta = _entity.position - _target.position;
            var mag = delta.magnitude;
            // With the defaults, distances in (2, 1000] qualify; a distance of exactly 2 does not.
            return mag > randomSpeedDistanceRange.x && mag <= randomSpeedDistanceRange.y;
        }

        bool is_target_move(double now)
        {
            var delta = _target.position - _find_tgt;
            // Both conditions are needed: the target must have moved at least the threshold from
            // where it stood at the last search, and more than _interval must have passed since
            // that search.
            if (delta.sqrMagnitude < _sqr_threshold)
            {
                return false;
            }

            return now - _findtime > _interval;
        }

        bool check_block(double now)
        {
            //check if still running
            var velocity = _entity.velocity;
            // Any noticeable velocity counts as moving and resets the block timer.
            if ((velocity * 0.06666667f).sqrMagnitude > 1e-5f)
            {
                _blocktime = now;
                set_running_animator(true);
                return false;
            }

            if (_blocktime < 0)
            {
                _blocktime = now;
            }

            // The running animation is kept for 0.3 after the entity stops, so short halts do not
            // flicker it.
            set_running_animator(now - _blocktime < 0.3);

            // Blocked means still for more than 1.0 and more than _interval since the last search;
            // with _interval 2, a stop at 5.0 after a search at 4.5 triggers just after 6.5.
            return now - _blocktime > 1.0d && now - _findtime > _interval;
        }

        bool try_another_path(double now)
        {
            var reason = ChaseRetry.None;

            // Target movement is checked first; when it applies, check_block is not run on this
            // tick, so the animator flag is left unchanged.
            if (is_target_move(now))
            {
                reason = ChaseRetry.TargetMove;
            }
            else if (check_block(now))
            {
                reason = ChaseRetry.BlockOut;
            }

            if (reason == ChaseRetry.None)
            {
                return false;
            }

            _finding = find_path(now, reason);
            return true;
        }

        private IEnumerator find_path(double now, ChaseRetry reason)
        {
            remove_runner();
            _findtime = now;
            _blocktime = now;
            _find_tgt = _target.position;
            var dst = _dstCaculator.Caculate(reason);
            // Disposed when this coroutine finishes, which returns the pooled path handler.
            using var finder = new AsyncPath();
            var handler = finder.finder.Find(_entity, dst);
            while (!handler.isDone)
            {
                yield return null;
            }

            // A failed search ends the whole chase rather than retrying.
            if (handler.error)
            {
                handler.Log();
                _status = CompStatus.COMPLETE;
                yield break;
            }

            fetch_speedmode(now);
            set_running_animator(true);

            var animSetter = new AnimatorSetJob();
            animSetter.SetBool(_entity, AnimatorType.IsRunning, true);

            var path = handler.path;
            _runner = PathRunner_Normal.Get();

            // Every known reason is handled the same way; any other value, including None, throws.
            switch (reason)
            {
                case ChaseRetry.Start:
                    break;
                case ChaseRetry.BlockOut:
                    break;
                case ChaseRetry.TargetMove:
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(reason), reason, null);
            }

            _runner.Set(_entity, _speed, path);
            _runner.Enter();
            // The arrival check receives the end point of the last path piece, when that piece has
            // any points.
            if (path.Length != 0)
            {
                var last = path[path.Length - 1];
                if (last.paths.Length != 0)
                {
                    _arriveDeterminat.PathDestiniy(last.Destiny());
                }
            }

            // Clearing this lets the next Tick go past the search step.
            _finding = null;
        }

        void remove_runner()
        {
            if (_runner != null)
            {
                _runner.Exit();
                _runner = null;
            }
        }

        void fetch_speedmode(double now)
        {
            _speed.entity = _entity;
            _entity.physic.TryGetSpeed(out var data);
            _speed.origin = data.speed;
            new AnimatorSetJob().SetInt(_entity, AnimatorType.SpeedMode, data.speedMode);

            // Lerp clamps its factor, so with the default 2 to 3 range and nextRandom 0.5 the next
            // refresh is due 2.5 after now.
            _next_random_speed_time = now + Mathf.Lerp(randomSpeedTimeRange.x, randomSpeedTimeRange.y, _entity.nextRandom);
        }

        private void set_running_animator(bool val)
        {
            if (_entity == null)
            {
                return;
            }

            // Skips repeated writes of the same value to the animator.
            if (_anim_running == val)
            {
                return;
            }

            _anim_running = val;
            var animSetter = new AnimatorSetJob();
            animSetter.SetBool(_entity, AnimatorType.IsRunning, val);
        }

        public IModelEntity GetTarget()
        {
            return _target;
        }

        public void Exit()
        {
            _dstCaculator = null;
            _arriveDeterminat = null;
            set_running_animator(false);
            remove_runner();
            _speed.Reset();
            _finding = null;
            // Returned to the pool last, after the path runner and speed source are released;
            // _entity and _target stay set until the next Set.
            RunnerPool<ChaseRunner>.Release(this);
        }

        public void Pause()
        {
            if (_runner != null)
            {
                _runner.Pause();
            }
        }

        public void Resume()
        {
            if (_runner != null)
            {
                _runner.Resume();
            }
        }
    }
}
