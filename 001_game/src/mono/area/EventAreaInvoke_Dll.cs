/*
 * Keeps _inside as the set of movables already reported as inside the area. Each Update rebuilds
 * _found from the aoi rectangle query, filtered by the polygon test. It then reports those that
 * left, then those that came in, so a movable gets one event per change.
 */
using System;
using System.Collections.Generic;
using game.manager;
using game.physic;
using pure.utils.events;
using UnityEngine;

namespace game.mono.area
{
    /// <summary>
    /// Tells its listeners when a movable of the scene (SceneCenter.aoi) comes into the EventArea
    /// on its object (true) and when it leaves it (false). Checked each frame while enabled;
    /// disabling tells the leaving of those still inside.
    /// </summary>
    [RequireComponent(typeof(EventArea_Dll))]
    public abstract class EventAreaInvoke_Dll : MonoBehaviour
    {
        [NonSerialized] private readonly SimpleEvent<IMovable, bool> _event = new SimpleEvent<IMovable, bool>();
        [NonSerialized] private readonly List<IMovable> _inside = new List<IMovable>();
        [NonSerialized] private readonly List<IMovable> _found = new List<IMovable>();
        private EventArea_Dll _area;

        public void AddListener(Action<IMovable, bool> call)
        {
            _event.AddListener(call);
        }

        public void RemoveListener(Action<IMovable, bool> call)
        {
            _event.RemoveListener(call);
        }

        protected void Update()
        {
            if (!_area) _area = GetComponent<EventArea_Dll>();
            var aoi = SceneCenter.aoi;
            // With no area or no aoi the frame is skipped: no events are sent and _inside stays as
            // it was.
            if (!_area || aoi == null) return;

            _found.Clear();
            var bounds = _area.bounds;
            aoi.GetObjectInArea(in bounds, _found);
            // Walks backwards so RemoveAt does not skip the next item.
            for (var i = _found.Count - 1; i >= 0; i--)
            {
                if (!_area.InRange(_found[i])) _found.RemoveAt(i);
            }

            for (var i = _inside.Count - 1; i >= 0; i--)
            {
                var en = _inside[i];
                // Contains is a linear search, so each frame costs in proportion to inside times
                // found.
                if (_found.Contains(en)) continue;
                _inside.RemoveAt(i);
                _event.Invoke(en, false);
            }

            foreach (var en in _found)
            {
                // This also drops any movable the query returns twice.
                if (_inside.Contains(en)) continue;
                _inside.Add(en);
                _event.Invoke(en, true);
            }
        }

        protected void OnDisable()
        {
            // The copy lets _inside be cleared before listeners run, so they already see it empty.
            var left = _inside.ToArray();
            _inside.Clear();
            foreach (var en in left) _event.Invoke(en, false);
        }
    }
}
