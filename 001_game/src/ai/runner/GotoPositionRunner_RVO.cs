/*
 * Moves an entity to a fixed position. Enter starts a coroutine that waits for an asynchronous
 * path search, sets the speed source and animator, and then creates a PathRunner_RVO for the path
 * found. Tick advances that coroutine one step per call and, once the runner exists, ticks it and
 * completes when it finishes. Set must be called before Enter, and Exit returns the instance to
 * RunnerPool.
 */
using System.Collections;
using game.ai.auxliliary;
using game.ai.entity;
using game.mono.data;
using pure.database.tree;
using pure.ticker;
using pure.utils.animation;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace game.ai.runner
{
    public class GotoPositionRunner_RVO : IRunner, ITicker
    {
        private IModelEntity _entity;
        private Vector3 _destiny;
        private CompStatus _status;
        private PathRunner_RVO _runner;
        private SpeedSource _source = new SpeedSource();
        private IEnumerator _enum;

        public bool Done => _status == CompStatus.COMPLETE;

        public static GotoPositionRunner_RVO Get()
        {
            return RunnerPool<GotoPositionRunner_RVO>.Get();
        }

        public void Set(IModelEntity entity, Vector3 target)
        {
            _entity = entity;
            _destiny = target;
        }

        public void Enter()
        {
            _enum = goto_destiny(_destiny);
            _status = CompStatus.RUNING;
        }

        public void Tick(double now)
        {
            if (_status != CompStatus.RUNING)
            {
                return;
            }

            // The coroutine is advanced first, so the runner it creates is ticked in the same
            // call.
            if (_enum != null && !_enum.MoveNext())
            {
                _enum = null;
            }

            if (_runner != null)
            {
                _runner.Tick(now);

                if (_runner.Done)
                {
                    remove_runner();
                    _status = CompStatus.COMPLETE;
                }
            }
        }

        private IEnumerator goto_destiny(Vector3 dst)
        {
            remove_runner();
            using var finder = new AsyncPath();
            var handler = finder.finder.Find(_entity, dst);
            while (!handler.isDone)
            {
                yield return null;
            }

            // A failed search completes this runner without moving the entity.
            if (handler.error)
            {
                handler.Log();
                _status = CompStatus.COMPLETE;
                yield break;
            }
            
            _entity.physic.TryGetSpeed(out var data);
            _source.origin = data.speed;
            _source.entity = _entity;
            new AnimatorSetJob().SetInt(_entity, AnimatorType.SpeedMode, data.speedMode);
            new AnimatorSetJob().SetBool(_entity, AnimatorType.IsRunning, true);

            _runner = PathRunner_RVO.Get();
            _runner.blockAtEnd = false;
            _runner.Set(_entity, _source, handler.path);
            _runner.Enter();
        }

        void remove_runner()
        {
            if (_runner != null)
            {
                _runner.Exit();
            }

            _runner = null;
        }

        public void Exit()
        {
            remove_runner();
            _source.Reset();
            // Dropping the coroutine means a search still pending at Exit never creates a runner.
            _enum = null;
            RunnerPool<GotoPositionRunner_RVO>.Release(this);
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
