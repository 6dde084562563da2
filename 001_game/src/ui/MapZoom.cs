/*
 * Serializable pair of map size flags and a zoom factor, limited to 0.05–2 in the inspector.
 */
using System;
using pure.refactor;
using UnityEngine;

namespace game.ui
{
    [Serializable]
    public struct MapZoom
    {
        [EnumFlag] public MapSize type;
        [Range(.05f, 2f)] public float zoom;

        /// <summary>
        /// The defaults apply only when this constructor is called. default(MapZoom) has no size
        /// flags and zoom 0.
        /// </summary>
        public MapZoom(MapSize t = MapSize.Small | MapSize.Big, float z = 1)
        {
            this.type = t;
            this.zoom = z;
        }
    }
}
