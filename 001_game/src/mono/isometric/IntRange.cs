using System;
using UnityEngine;

namespace game.mono.isometric
{
    /// <summary>
    /// A range of grid cells, columns x..xMax and rows y..yMax, the max ends excluded.
    /// </summary>
    public struct IntRange : IEquatable<IntRange>
    {
        public int x;
        public int y;
        public int xMax;
        public int yMax;

        public int width() => xMax - x;
        public int height() => yMax - y;

        /// <summary>
        /// The cells of cellWidth x cellHeight, counted from origin along x and z, that the ground
        /// area (x, z) touches.
        /// </summary>
        public IntRange Calculator(Rect area, Vector3 origin, float cellWidth, float cellHeight)
        {
            x = Mathf.FloorToInt((area.xMin - origin.x) / cellWidth);
            xMax = Mathf.CeilToInt((area.xMax - origin.x) / cellWidth);
            y = Mathf.FloorToInt((area.yMin - origin.z) / cellHeight);
            yMax = Mathf.CeilToInt((area.yMax - origin.z) / cellHeight);
            return this;
        }

        /// <summary>
        /// Grown by n cells on every side.
        /// </summary>
        public IntRange Expend(int n)
        {
            return new IntRange { x = x - n, y = y - n, xMax = xMax + n, yMax = yMax + n };
        }

        /// <summary>
        /// Cut to a grid of cols x rows.
        /// </summary>
        public IntRange Limite(int cols, int rows)
        {
            return new IntRange
            {
                x = Mathf.Clamp(x, 0, cols),
                y = Mathf.Clamp(y, 0, rows),
                xMax = Mathf.Clamp(xMax, 0, cols),
                yMax = Mathf.Clamp(yMax, 0, rows),
            };
        }

        public bool InRange(int row, int col)
        {
            return col >= x && col < xMax && row >= y && row < yMax;
        }

        public bool Equals(IntRange o) => x == o.x && y == o.y && xMax == o.xMax && yMax == o.yMax;
        public override bool Equals(object obj) => obj is IntRange o && Equals(o);
        public override int GetHashCode() => HashCode.Combine(x, y, xMax, yMax);
        public static bool operator ==(IntRange a, IntRange b) => a.Equals(b);
        public static bool operator !=(IntRange a, IntRange b) => !a.Equals(b);
    }
}
