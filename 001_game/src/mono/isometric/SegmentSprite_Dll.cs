/*
 * Describes a sprite cut into segX by segY tiles of segW by segH pixels each. Per-tile texture
 * names and fully transparent flags are stored in row-major order, as IsoLayer_Dll reads them.
 */
namespace game.mono.isometric {
    using System;
    using UnityEngine;
    using Object = UnityEngine.Object;

    public abstract class SegmentSprite_Dll : ScriptableObject {
        public string asset;
        public Vector2 segment = Vector2.one;
        public int segW = 512;
        public int segH = 512;
        public int width;
        public int height;
        /// <summary>
        /// Truncates segment.x toward zero, so 2.7 gives 2 columns.
        /// </summary>
        public int segX {
            get { return (int) segment.x; }
        }

        public int segY {
            get { return (int) segment.y; }
        }

        [SerializeField] public bool[] fullTransparent = new bool[0];
        public string[] textures = new string[0];
    }
}
