/*
 * Holds guide ranges selected by GuideType flags. It decides whether a guide is shown for a
 * position and whether that position counts as arrived.
 */
using System;
using game.mono.range;
using pure.utils.memory;
using pure.utils.mathTools;
using pure.refactor;
using UnityEngine;

// ReSharper disable once CheckNamespace

namespace game.ui
{
    public abstract class MapGuideRange_Dll : MonoBehaviour
    {
        [SerializeField]
        private Range_Guide[] _ranges = Array.Empty<Range_Guide>();

        public float arriveRange = 10;

        public bool TryGetRange(GuideType type, out Range_Guide range)
        {
            for (var i = 0; i < _ranges.Length; ++i)
            {
                // The first range whose flags overlap the requested type wins, so the order of the
                // array matters.
                if ((_ranges[i].type & type) == 0) continue;
                range = _ranges[i];
                return true;
            }
            
            range = null;
            return false;
        }

        public bool ShowGuide(Vector3 position, Vector3 center, GuideType type)
        {
            // When no range matches the type, the guide is always shown.
            return !TryGetRange(type, out var range) || range.InRange(position, center);
        }

        public bool Arrived(Vector3 position, Vector3 center, GuideType type)
        {
            // Example with arriveRange 10: a squared distance of 81 (9 units) counts as arrived,
            // while 100 does not.
            return (position - center).sqrMagnitude < arriveRange.Sqr();
        }

        protected virtual void OnDrawGizmosSelected()
        {
            foreach (var range in _ranges)
            {
                range.DrawGizmo(transform, Color.yellow);
            }
        }
    }
}
