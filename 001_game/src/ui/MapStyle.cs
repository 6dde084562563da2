/*
 * Serializable settings for one icon style: a visibility range, the icon prefab, the map sizes it
 * applies to, and a module id. By default it applies to both sizes, and -1 leaves the icon
 * ungated.
 */
using System;
using game.mono.range;
using pure.refactor;
using UnityEngine;

namespace game.ui
{
    [Serializable]
    public class MapStyle
    {
        public Range_Data range;
        public GameObject prefab;
        public MapSize mapType = MapSize.Small | MapSize.Big;

        [Excel("Module")]
        public int moduleId = -1;
    }
}
