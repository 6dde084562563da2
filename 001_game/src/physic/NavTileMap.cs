/*
 * Holds grid navigation settings and a row-by-column array of tiles, which NavTileEncode writes
 * and NavTileDecode fills in place.
 */
using System;
using pure.database;

namespace game.physic
{
    public class NavTileMap
    {
        public int col;
        public int row;
        public int version = 1;
        public float tileSize = 1;
        public int sub = 1;
        public float diagonalCost = 1.414f;

        public Array2D<Tile> tiles = new Array2D<Tile>();

        /// <summary>
        /// Per-tile data; equality compares mode, layer and maxCount exactly, and cost within
        /// 0.000001.
        /// </summary>
        public struct Tile
        {
            public byte mode;
            public int layer;
            public int maxCount;
            public float cost;

            /// <summary>
            /// Delegates to ==, so any object that is not a Tile compares unequal.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj is Tile tile1)
                {
                    return this == tile1;
                }

                return false;
            }

            /// <summary>
            /// Mixes the four fields into one hash, in declaration order.
            /// </summary>
            public override int GetHashCode()
            {
                int hashCode = 1945194459;
                hashCode = hashCode * -1521134295 + this.mode.GetHashCode();
                hashCode = hashCode * -1521134295 + this.layer.GetHashCode();
                hashCode = hashCode * -1521134295 + this.maxCount.GetHashCode();
                hashCode = hashCode * -1521134295 + this.cost.GetHashCode();
                return hashCode;
            }

            public static bool operator ==(Tile lhs, Tile rhs)
            {
                return lhs.mode == rhs.mode &&
                       lhs.layer == rhs.layer &&
                       lhs.maxCount == rhs.maxCount &&
                       Math.Abs(lhs.cost - rhs.cost) < 0.000001f;
            }


            public static bool operator !=(Tile lhs, Tile rhs)
            {
                return !(lhs == rhs);
            }
        }
    }
}
