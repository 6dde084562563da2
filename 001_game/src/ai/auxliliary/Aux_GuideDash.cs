/*
 * Guides the player toward a direction target by laying a chain of pooled marker objects along a
 * navigation path. Each tick advances a coroutine that runs an asynchronous path search. When no
 * search is running, try_findpath asks PathGuideManager for the destination and starts a new
 * search if the destination moved or require_newpath finds the drawn line stale. A finished search
 * passes its first path to draw_line, which replaces all markers. Exit sets a flag so later ticks
 * only return markers to the pool, and SetEntity must run first because the entity's position
 * feeds both the search and the retry checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using game.ai.entity;
using game.ai.machine;
using game.ai.runner;
using game.mono.range;
using pure.stateMachine;
using pure.ticker;
using pure.utils.memory;
using pure.utils.mathTools;
using pure.utils.tween.calc;
using UnityEngine;

namespace game.ai.auxliliary
{
    public class Aux_GuideDash : IAuxInternalTick
    {
        private readonly GameObject _midePrefab, _endPrefab;
        private readonly float _distance;
        private readonly float _retryThreshold;
        private readonly float _retryAngle;
        private readonly float _retryInterval;
        /// <summary>
        /// The running search coroutine, or null; Tick clears it once MoveNext returns false.
        /// </summary>
        private IEnumerator _findproc;
        private Vector3 _destiny;
        /// <summary>
        /// Index 0 is the end marker at _destiny, followed by middle markers walking back toward
        /// the entity; each GameObject comes from GameObjectPool and goes back through clear_marks.
        /// </summary>
        private readonly List<land_mark> _marks = new List<land_mark>();
        private readonly PathInterpolator _interpolator = new PathInterpolator();
        private Vector3 _targetPos;
        private IModelEntity _entity;

        private struct land_mark
        {
            public GameObject go;
        }

        public Aux_GuideDash(GameObject mid, GameObject end, float distance, float interval, float threshold, float angle)
        {
            _midePrefab = mid;
            _endPrefab = end;
            _distance = distance;
            _retryInterval = interval;
            _retryThreshold = threshold;
            _retryAngle = angle;
            _interpolator.pathType = pure.utils.tween.EasePathType.LINE;
        }

        void IAuxiliary.SetEntity(IEntity entity)
        {
            _entity = entity as IModelEntity;
            if (_entity == null) throw new Exception(entity + " must be typeof IModelEntity");
            else
            {
                _targetPos = _entity.position;
            }
        }

        public void Enter()
        {
        }

        private double _prevtime;
        private Vector3 _moveBegin;

        void ITicker.Tick(double now)
        {
            if (_exit)
            {
                do_exit();
                return;
            }

            if (_findproc != null && !_findproc.MoveNext())
            {
                _findproc = null;
            }

            if (_findproc == null)
            {
                try_findpath(now);
            }
        }

        //线条不完整时尝试重新寻路
        private void try_findpath(double now)
        {
            if (!PathGuideManager.TryFindLocation(GuideType.Direction, out var v))
            {
                clear_marks();
                return;
            }

            if (v != _destiny)
            {
                _destiny = v;
                _targetPos = Vector3.zero;
                _findproc = findpath_process(now);
                return;
            }

            if (_findproc == null && require_newpath(now))
            {
                _findproc = findpath_process(now);
            }
        }

        private bool require_newpath(double now)
        {
            // A retry needs at least _retryInterval since the last search began, and the entity
            // must have moved at least _retryThreshold from where the current line was drawn;
            // squared lengths avoid a square root.
            if (now - _prevtime < _retryInterval)
                return false;
            var newpos = _entity.position;
            if ((newpos - _moveBegin).sqrMagnitude < _retryThreshold.Sqr())
                return false;

            if (_marks.Count == 1)
            {
                return false;
            }

            if (_marks.Count == 0)
            {
                return true;
            }

            //其他情况
            var v1 = _marks[0].go.transform.position;
            // v1 is the end marker and v2 the middle marker nearest it; a new search starts when
            // VectorMath.InSector reports the entity outside the sector at v2 oriented from v2
            // toward v1, passing _retryAngle and 100.
            var v2 = _marks[1].go.transform.position;
            var oz = VectorMath.CalcOrientation(v1 - v2);
            return !VectorMath.InSector(newpos, in v2, oz, _retryAngle, 100);
        }

        private IEnumerator findpath_process(double now)
        {
            // The iterator body first runs on the next MoveNext, so _prevtime gets the now
            // captured at creation, not the tick of that first step; on an error or an empty
            // result the current markers stay as they are.
            using var p = default(AsyncPath);
            _prevtime = now;
            var h = p.finder.Find(_entity, _destiny);
            while (!h.isDone)
                yield return null;
            if (h.error)
            {
            }
            else
            {
                var path = h.path;
                if (path.Length == 0)
                {
                }
                else
                {
                    draw_line(path[0]);
                }
            }
        }

        private void draw_line(pure.physic.NavCppPath path)
        {
            clear_marks();
            _moveBegin = _entity.position;

            _interpolator.waypoints = path.GetWaypoints();
            // The marker count is the whole number of _distance steps in the path: 10 units at a
            // spacing of 3 gives total 3, so middle markers sit at fractions 2/3 and 1/3 beside
            // the end marker, and a total of 1 or less draws only the end marker.
            var total = (int)(_interpolator.totalDistance / _distance);
            var go = GameObjectPool.Get(_endPrefab);
            GameObjectUtils.SetActive(go, true);
            go.transform.position = _destiny;
            _marks.Add(new land_mark() {go = go});

            var prev = go;
            for (var i = total - 1; i >= 1; i--)
            {
                var lp = _interpolator.Interpolate(1f * i / total);
                go = GameObjectPool.Get(_midePrefab);
                GameObjectUtils.SetActive(go, true);
                go.transform.position = lp;
                _marks.Add(new land_mark() {go = go});
                // Each middle marker faces the one placed before it, so the chain points toward
                // the destination.
                go.transform.LookAt(prev.transform.position);
                prev = go;

                _targetPos = lp; //剩下的路径
            }
        }

        private void do_exit()
        {
            clear_marks();
        }

        private void clear_marks()
        {
            foreach (var m in _marks)
            {
                GameObjectPool.Back(m.go);
            }

            _marks.Clear();
        }

        private bool _exit;

        void IAuxiliary.Exit()
        {
            // With _exit set, any later Tick only clears markers and never starts another search.
            _exit = true;
            do_exit();
        }
    }
}
