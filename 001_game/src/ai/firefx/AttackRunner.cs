/*
 * Runs one attack. It preloads the attack's assets, then creates one FxFireRunner for each entry
 * in the VO's fx list, all aimed at a single computed fire position, and ticks them until they
 * have all finished. When assets load directly, preloading is synchronous and firing starts inside
 * Enter. Otherwise Enter stores a coroutine that Tick steps each frame, and the fx runners tick
 * only once it ends. The runner list comes from a ListPool and is released when the runner is
 * cleared. Clearing through Exit or Dispose also reports fire-done, resets animator speed and
 * removes the anti-hit entry.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using pure.assetdb;
using pure.ticker;
using pure.utils.debug;
using pure.utils.mathTools;
using pure.utils.memory;
using game.ai.entity;
using game.ai.machine.vo;
using game.asset;
using game.lua;
using game.mono;
using game.mono.range;
using game.physic;

namespace game.ai.firefx
{
    public class AttackRunner : IRunner
    {
        private IModelEntity _entity;
        /// <summary>
        /// Pooled list of live fx runners. clear returns it to ListPool&lt;IFireFxControl&gt; and
        /// sets it to null, so nothing may use it after the runner is cleared.
        /// </summary>
        private List<IFireFxControl> _fxlist = ListPool<IFireFxControl>.Get();
        private AttackVO _vo;
        /// <summary>
        /// Pending preload coroutine from begin. While it is non-null, Tick only advances it and
        /// ticks no fx runner.
        /// </summary>
        private IEnumerator _process;

        /// <summary>
        /// Set by the first clear, so cleanup runs once whether Exit or the finalizer gets there
        /// first.
        /// </summary>
        private bool _disposed;

        public bool Done { get; private set; }
        /// <summary>
        /// Handed to each FxFireRunner in start. It must be set before firing, which in direct-load
        /// mode already happens inside Enter.
        /// </summary>
        public IModelEntity[] potentionTargets;

        /// <summary>
        /// Fluent setter. SetEntity and SetVO must both be called before Enter, because preloading
        /// and firing read _entity and _vo.
        /// </summary>
        public AttackRunner SetEntity(IModelEntity val)
        {
            _entity = val;
            return this;
        }

        public AttackRunner SetVO(AttackVO vo)
        {
            _vo = vo;
            return this;
        }

        public void Enter()
        {
            // The direct path reads the preloaded data and fires at once. Other load methods defer
            // start to begin, which Tick steps.
            if (AnimatorManager.loadMethod == AssetLoadMethod.Direct)
            {
                new AttackPreloader(_entity, _vo).Read();
                start();
            }
            else
            {
                _process = begin();
            }
        }

        IEnumerator begin()
        {
            // Polled once per Tick until the load reports isDone. Firing then starts from within
            // that same Tick call.
            var prd = new AttackPreloader(_entity, _vo).Load();
            while (!prd.isDone) yield return null;
            start();
        }

        void start()
        {
            // Computed once and shared by every fx runner of this attack.
            var pos = get_fire_pos();

            // The start time comes from the entity's own clock, not from a tick argument.
            var st = _entity.time.time;
            BridgeSkillUtils.StartFire(_entity.id, _vo.source, st);
            
            var fxlist = _vo.fxlist;
            
            for (int i = 0; i < fxlist.Count; i++)
            {
                // Index i tells the runner which fx entry of the VO it plays. Targets are assigned
                // before Enter so they are visible during it.
                var node = new FxFireRunner(_entity, fxlist[i]) { targetPos = pos };
                _fxlist.Add(node);
                node.potentialTargets = potentionTargets;
                node.SetVO(_vo,i).Enter();
            }
        }

        Vector3 get_fire_pos()
        {
            Vector3 v;
            // A live target in front of the entity wins over every other choice.
            if (tryget_position_on_target(out v)) return v;
            switch (_vo.type)
            {
                case FireLocation.Target:
                    // Point straight ahead at maxRange, but at least 1 unit away. For example,
                    // maxRange 0.3 gives a point 1 unit in front.
                    v = _entity.position + VectorMath.Rotate(Vector3.forward, _entity.orientation) * Mathf.Max(_vo.maxRange, 1);
                    break;
                case FireLocation.AssignPosition:
                    v = _vo.position;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // A zero result, such as an AssignPosition VO whose position is zero, falls back to
            // the same point ahead used for Target.
            if (v == Vector3.zero)
            {
                v = _entity.position + VectorMath.Rotate(Vector3.forward, _entity.orientation) * Mathf.Max(_vo.maxRange, 1);
            }
            return v;
        }
        
        private bool tryget_position_on_target(out Vector3 pos)
        {
            pos = Vector3.zero;
            if (_vo.type != FireLocation.Target) return false;
            IModelEntity targetEntity = _vo.target;
            if (targetEntity == null || !targetEntity.active) return false;
            
            Vector3 forward = VectorMath.Rotate(Vector3.forward, _entity.orientation);
            Vector3 positionTarget = targetEntity.position;
            // A negative dot product means the target lies behind the entity's facing. It is then
            // rejected, and get_fire_pos uses the forward point instead.
            if (VectorMath.Dot(forward, positionTarget - _entity.position) < 0) return false;
            
            pos = positionTarget;
            return true;
        }

        public void Tick(double now)
        {
            // Once MoveNext returns false the coroutine is dropped, and the fx runners tick from
            // this same call on.
            if (_process != null) if (!_process.MoveNext()) _process = null;
            if (_process != null || Done || _disposed) return;
            var runners = _fxlist;
            var breakale = false;
            for (int i = 0; i < runners.Count; i++)
            {
                var r = runners[i];
                if (!r.isDisposed) r.Tick(now);
                // A runner's tick can clear this AttackRunner, which nulls _fxlist and _entity, so
                // the loop must stop at once.
                if (_disposed) return;
                if (r.breakale) breakale = true;
            }
            // If any runner reports breakale and the entity already has a next attack queued,
            // every runner is disposed and the list cleared. Done then becomes true below.
            if (breakale)
            {
                if (_entity.attackCollection.next != null)
                {
                    for (int i = 0; i < runners.Count; i++) runners[i].Dispose();
                    runners.Clear();
                }
            }
            // Walks backwards so that RemoveAt does not skip the entry after a removed one.
            for (int i = runners.Count - 1; i >= 0; i--)
            {
                if (!runners[i].Done) continue;
                runners[i].Dispose();
                runners.RemoveAt(i);
            }
            // This also fires on the first Tick after start when the VO has no fx entries.
            if (runners.Count == 0) Done = true;
        }

        private void clear(bool disposing)
        {
            if (_disposed) return;
            _disposed = true;
            // Only the Exit path touches other objects. The finalizer path (disposing false) just
            // releases the pooled list and drops the entity.
            if (disposing)
            {
                if (_fxlist != null)
                {
                    for (int i = 0; i < _fxlist.Count; i++) _fxlist[i].Dispose();
                    _fxlist.Clear();
                }

                BridgeSkillUtils.OnFireDone(_entity.id, _vo.source);
                
                // Puts the entity's animator back to speed 1 after the attack.
                new AnimatorSpeedJob().Call(_entity, 1f);
                _entity.antiHit.Remove(_vo.uuid);
            }
            if (_fxlist != null) { ListPool<IFireFxControl>.Release(_fxlist); _fxlist = null; }
            _entity = null;
        }

        public void Exit()
        {
            clear(true);
            GC.SuppressFinalize(this);
        }

        public void Pause() { }

        public void Resume() { }

        ~AttackRunner()
        {
            clear(false);
        }

        public void Dispose()
        {
            Exit();
        }
    }
}
