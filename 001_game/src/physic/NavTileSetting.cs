/*
 * Editor-only, serializable settings for drawing navigation tiles: toggles for color and label
 * drawing, line and label colors, and a fill alpha.
 */
using pure.refactor;
using System;
using UnityEngine;

namespace game.physic {
    [Serializable]
    [EditorUseOnly]
    public class NavTileSetting{
        public bool drawColor;
        public bool drawLabel;
        public Color lineColor = new(0,0,0,0.4f);
        public Color labelColor = Color.black;
        [Range(0f, 1f)] public float colorAlpha = 0.5f;
        [Serializable]
        public struct Unit {
            public Color color;
            public float val;
        }
        /// <summary>
        /// Color and value pairs; the array starts empty rather than null.
        /// </summary>
        public Unit[] units = new Unit[0];
    }
}
