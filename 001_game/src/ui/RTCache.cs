/*
 * Value key for a render texture's width, height and HDR flag; IsSame, ==, != and Equals all
 * compare the same three fields.
 */
using System;
using UnityEngine;

namespace game.ui
{
    public struct RTCache
    {
        readonly internal int w;
        readonly internal int h;
        readonly internal bool hdr;

        /// <summary>
        /// Unlike the Vector2 overload, this applies no minimum, so the defaults give a 0x0 non-HDR
        /// key.
        /// </summary>
        internal RTCache(int pw = 0, int ph = 0, bool phdar = false)
        {
            w = pw;
            h = ph;
            hdr = phdar;
        }

        /// <summary>
        /// Each component is truncated to int, then raised to at least 64, so a size of (30.7,
        /// 200.2) becomes 64 x 200.
        /// </summary>
        internal RTCache(Vector2 size, bool phdar) : this(Math.Max((int)size.x, 64), Math.Max((int)size.y, 64), phdar)
        {
        }

        internal bool IsSame(RTCache c)
        {
            if (w != c.w)
                return false;

            if (h != c.h)
                return false;

            return hdr == c.hdr;
        }

        public static bool operator ==(RTCache lhs, RTCache rhs)
        {
            return lhs.w == rhs.w && lhs.h == rhs.h && lhs.hdr == rhs.hdr;
        }
        public static bool operator !=(RTCache lhs, RTCache rhs) => !(lhs == rhs);

        public override int GetHashCode()
        {
            int hdrBit = hdr ? 1 : 0;
            return w ^ (h << 2) ^ (hdrBit >> 2);
        }

        public override bool Equals(object other)
        {
            // Null or any non-RTCache object compares unequal.
            if (!(other is RTCache))
                return false;
            RTCache rhs = (RTCache)other;
            return w == rhs.w && h == rhs.h && hdr == rhs.hdr;
        }
    }
}
