/*
 * Shows a direction arrow on the entity's model that points at the next path waypoint toward the
 * location PathGuideManager reports for GuideType.Direction. Tick drives two coroutines in order.
 * load_process loads the prefab, takes a pooled instance and parents it to the RendererCore model
 * once it exists. findpath_process asks an AsyncPath finder for a route and stores its next point.
 * While either coroutine runs, Tick returns early. Otherwise try_findpath starts a new search when
 * require_newpath allows it. The arrow is shown and eased toward the waypoint only while the
 * entity runs. Exit returns the instance to the pool and flags later ticks to repeat only that
 * cleanup.
 */
using game.ai.entity;
using game.ai.machine;
using game.ai.runner;
using game.mono.range;
using pure.assetdb;
using pure.physic;
using pure.stateMachine;
using pure.ticker;
using pure.utils.mathTools;
using pure.utils.memory;
using System;
using System.Collections;
using UnityEngine;

namespace game.ai.auxliliary
{
    public class Aux_GuideArrow : IAuxInternalTick
    {
        private readonly string _prefab;
        private readonly float _threshold;
        private readonly float _angle;
        private readonly float _interval;
        private GameObject _obj;
        private Transform _transform;
        private IEnumerator _loadproc;
        private IEnumerator _findproc;
        /// <summary>
        /// Last guide location searched for. A change resets _prevpos so that a fresh search
        /// follows.
        /// </summary>
        private Vector3 _destiny;
        private bool _hasnext;
        private Vector3 _next;
        /// <summary>
        /// Entity position when the last search succeeded, the reference point for the distance and
        /// sector checks.
        /// </summary>
        private Vector3 _prevpos;
        private double _prevtime;
        private IModelEntity _entity;
        private float _orient;

        public Aux_GuideArrow(string prefab, float interval, float threshold, float angle)
        {
            this._prefab = prefab;
            _interval = interval;
            this._threshold = threshold;
            this._angle = angle;
        }

        void IAuxiliary.SetEntity(IEntity entity)
        {
            this._entity = entity as IModelEntity;
            if (_entity == null)
            {
                // load_process and Tick read model-only members such as GetAttach and movement, so
                // any other entity type is rejected at once.
                throw new Exception(entity + " must be typeof IModelEntity");
            }
            this._prevpos = _entity.position;
        }

        public void Enter()
        {
            this._loadproc = load_process();
        }
        
        private bool _exit;
        void ITicker.Tick(double now)
        {
            if (_exit)
            {
                do_exit();
                return;
            }
            if (this._loadproc != null)
            {
                // A finished coroutine is dropped. Because of the return below, path finding
                // cannot start until loading has completed.
                if (!this._loadproc.MoveNext())
                {
                    this._loadproc = null;
                }
            }
            if (this._loadproc != null)
            {
                return;
            }
            if (this._findproc != null)
            {
                if (!this._findproc.MoveNext())
                {
                    this._findproc = null;
                }
            }
            if (this._findproc != null)
            {
                return;
            }
            try_findpath(now);
            if (!this._obj)
            {
                return;
            }
            // Without a waypoint, or when the entity isn't running, the arrow is hidden.
            if (_hasnext && _entity.movement == Movement.Run)
            {
                GameObjectUtils.SetActive(this._obj, true);
                Vector3 dir = _next - _entity.position;
                // Within 0.1 units of the waypoint (squared 0.01), the last orientation is kept
                // instead of turning toward an unstable direction.
                if (dir.sqrMagnitude < 0.01)
                {
                    return;
                }

                var orient = VectorMath.CalcOrientation(dir);
                // Each tick closes 10% of the shortest angular gap: easing from 0 toward 90 gives
                // 9, then 17.1, then 24.39.
                this._orient = Mathf.LerpAngle(this._orient, orient, 0.1f);
                _transform.eulerAngles = new Vector3(0, this._orient, 0);
            }
            else
            {
                GameObjectUtils.SetActive(this._obj, false);
            }
        }

        private IEnumerator load_process()
        {
            PrefabLoader loader = new PrefabLoader();
            IEnumerator e = loader.Load(this._prefab, AssetLife.SceneLife);
            while (e.MoveNext())
            {
                yield return null;
            }
            if (!loader.prefab)
            {
                throw new Exception("Guide arrow prefab lost");
            }

            GameObject prefab = loader.prefab;
            this._obj = GameObjectPool.Get(prefab, LifeMode.LongLife);
            this._transform = _obj.transform;
            _obj.name = "__GUIDE_ARROW__";
            GameObject target;
            // Waits tick by tick until the renderer has a model. It then parents the arrow with
            // worldPositionStays false, so the prefab's local offset is kept relative to the
            // model.
            while (true)
            {
                target = this._entity.GetAttach<RendererCore>()?.model;
                if (target)
                {
                    break;
                }
                yield return null;
            }
            this._obj.transform.SetParent(target.transform, false);
            GameObjectUtils.SetActive(_obj, false);
            this._loadproc = null;
        }

        private void try_findpath(double now)
        {
            if (!this._obj)
            {
                return;
            }
            Vector3 destiny;
            // With no guide location the arrow hides and the waypoint is dropped.
            if (!PathGuideManager.TryFindLocation(GuideType.Direction, out destiny))
            {
                this._hasnext = false;
                GameObjectUtils.SetActive(this._obj, false);
                return;
            }

            if (destiny != this._destiny)
            {
                this._destiny = destiny;
                // Zeroing _prevpos makes the unmoved check pass and measures the moved distance
                // from the origin, so a new search soon follows. The interval still limits it.
                this._prevpos = Vector3.zero;
            }

            // Only one search runs at a time.
            if (this._findproc == null && require_newpath(_entity.position, now))
            {
                this._findproc = findpath_process(now);
            }
        }

        /// <summary>
        /// A new path is needed only when all of these hold: the entity moved since the last
        /// result, at least _interval has passed since the last request, and it moved at least
        /// _threshold. The current waypoint must also lie outside the _angle sector around the
        /// movement direction. With a threshold of 2, a move of 1.5 returns false.
        /// </summary>
        private bool require_newpath(Vector3 curr, double now)
        {
            if (curr == this._prevpos)
            {
                return false;
            }
            if (now - this._prevtime < this._interval)
            {
                return false;
            }
            if ((curr - this._prevpos).sqrMagnitude < this._threshold.Sqr())
            {
                return false;
            }
            var angle = VectorMath.CalcOrientation(curr - this._prevpos);
            // A waypoint still ahead within the sector keeps the current path.
            if (VectorMath.InSector(this._next, in curr, angle, this._angle))
            {
                return false;
            }
            return true;
        }

        private IEnumerator findpath_process(double now)
        {
            using (AsyncPath asyncPath = new AsyncPath())
            {
                // The interval counts from the request, not the result.
                this._prevtime = now;
                // The start position is captured at request time and used to pick the next point,
                // while _prevpos takes the position at completion.
                Vector3 position = this._entity.position;
                AsyncPath.Handler handler = asyncPath.finder.Find(_entity, this._destiny);
                while (!handler.isDone)
                {
                    yield return null;
                }
                if (!handler.error)
                {
                    NavCppPath[] path = handler.path;
                    Vector3 next;
                    // An error or an empty path leaves the previous waypoint and _hasnext
                    // unchanged.
                    if (path.Length != 0 && path[0].GetNextPoint(position, out next))
                    {
                        this._next = next;
                        this._prevpos = this._entity.position;
                        this._hasnext = true;
                    }
                }
            }
        }

        private void do_exit()
        {
            if (this._obj)
            {
                GameObjectPool.Back(this._obj);
            }
            this._obj = null;
        }

        void IAuxiliary.Exit()
        {
            _exit = true;
            do_exit();
        }
    }
}
