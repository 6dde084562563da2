using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace pure.utils.atlaspack
{
    /// <summary>
    /// A rectangle in whole pixels, laid out as the native packer takes it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct IntRect : IEquatable<IntRect>
    {
        public int x;
        public int y;
        public int width;
        public int height;

        public IntRect(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public int xMax => x + width;

        public int yMax => y + height;

        /// <summary>
        /// True when the two share some area (touching edges do not count).
        /// </summary>
        public bool Overlaps(IntRect o) => o.x < xMax && o.xMax > x && o.y < yMax && o.yMax > y;

        /// <summary>
        /// True when o lies wholly inside this rect.
        /// </summary>
        public bool Contains(IntRect o) => o.x >= x && o.y >= y && o.xMax <= xMax && o.yMax <= yMax;

        public bool Equals(IntRect o) => x == o.x && y == o.y && width == o.width && height == o.height;

        public override bool Equals(object obj) => obj is IntRect o && Equals(o);

        public override int GetHashCode() => ((x * 397 ^ y) * 397 ^ width) * 397 ^ height;

        public static bool operator ==(IntRect a, IntRect b) => a.Equals(b);

        public static bool operator !=(IntRect a, IntRect b) => !a.Equals(b);

        public static implicit operator Rect(IntRect r) => new Rect(r.x, r.y, r.width, r.height);

        public override string ToString() => $"({x},{y},{width},{height})";
    }
}
