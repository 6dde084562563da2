using System.Collections.Generic;
using game.mono.area;
using game.ui;
using UnityEngine;

namespace game.mono.mono
{
    /// <summary>
    /// A named region of the scene, found by its guid while enabled: its area, the icon shown when
    /// the player enters it, and its map guide range.
    /// </summary>
    public abstract class Region_Dll : MonoBehaviour
    {
        private static readonly List<Region_Dll> s_regions = new List<Region_Dll>();

        [pure.refactor.ComponentGUID]
        public long id;

        public EventArea_Dll area;

        public string flyIcon;

        public MapGuideRange_Dll guideRange => GetComponentInChildren<MapGuideRange_Dll>();

        public static bool TryGetRegionOut(long id, out Region_Dll region)
        {
            foreach (var r in s_regions)
            {
                if (r.id == id)
                {
                    region = r;
                    return true;
                }
            }

            region = null;
            return false;
        }

        /// <summary>
        /// The middle of the area's bounds at the region's height, or the region's position
        /// without an area.
        /// </summary>
        public Vector3 GetCenter()
        {
            if (!area) return transform.position;
            var c = area.bounds.center;
            return new Vector3(c.x, transform.position.y, c.y);
        }

        protected void OnEnable()
        {
            if (!s_regions.Contains(this)) s_regions.Add(this);
        }

        protected void OnDisable()
        {
            s_regions.Remove(this);
        }
    }
}
