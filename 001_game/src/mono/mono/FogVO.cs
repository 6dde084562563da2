/*
 * Value type bundling a position, distance and fog vectors, and a color; IFogVOSource.GetVO
 * returns one.
 */
using UnityEngine;

namespace game.mono.mono {
    public struct FogVO {
        public Vector3 position;
        public Vector2 distance;
        public Vector2 fog;
        public Color color;
    }

    public interface IFogVOSource {
        FogVO GetVO();
    }
}
