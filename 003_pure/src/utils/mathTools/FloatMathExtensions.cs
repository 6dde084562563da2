/*
 * Scalar helpers for squaring, clamping with rounding, a tolerant range test, enum-driven
 * comparisons and rounding up to a power of two. The float overloads of Compare and GetNextPow
 * convert their input and delegate to the double and int versions.
 */
using System;
using pure.utils.enumeration;

namespace pure.utils.mathTools
{
    public static class FloatMathExtensions
    {
        public static float Sqr(this float scalar)
        {
            return scalar * scalar;
        }

        /// <summary>
        /// Clamps only when max &gt; min, so equal bounds skip clamping and only round. Math.Round
        /// on the widened double rounds half to even: Limit(5.678f, 0, 5, 1) clamps to 5 and gives
        /// 5.0. A decimals value outside 0..15 throws.
        /// </summary>
        public static float Limit(this float a, float min, float max, int decimals)
        {
            if (max > min)
            {
                a = Math.Min(max, Math.Max(min, a));
            }

            a = (float) Math.Round(a, decimals);

            return a;
        }

        /// <summary>
        /// True when a lies between b and c, in either order, with a small tolerance so values at b
        /// or c still count.
        /// </summary>
        public static bool Between(this float a, float b, float c)
        {
            float ax = a - b;
            float xc = a - c;
            return ax < 1e-8 && xc > -1e-8 ||
                   xc < 1e-6 && ax > -1e-8;
        }

        public static bool Compare(this float a, float b, ValueCompareType method)
        {
            return Compare((double) a, b, method);
        }

        /// <summary>
        /// Equal and NotEqual use Equals rather than ==, so NaN counts as equal to NaN. An unlisted
        /// method value returns false.
        /// </summary>
        public static bool Compare(this double a, double b, ValueCompareType method)
        {
            switch (method)
            {
                case ValueCompareType.Less:
                    return a < b;
                case ValueCompareType.LessEqual:
                    return a <= b;
                case ValueCompareType.Equal:
                    return a.Equals(b);
                case ValueCompareType.GreatEqual:
                    return a >= b;
                case ValueCompareType.Great:
                    return a > b;
                case ValueCompareType.NotEqual:
                    return a.Equals(b) == false;
                default:
                    return false;
            }
        }

        public static bool Compare(this int a, int b, ValueCompareType method)
        {
            switch (method)
            {
                case ValueCompareType.Less:
                    return a < b;
                case ValueCompareType.LessEqual:
                    return a <= b;
                case ValueCompareType.Equal:
                    return a.Equals(b);
                case ValueCompareType.GreatEqual:
                    return a >= b;
                case ValueCompareType.Great:
                    return a > b;
                case ValueCompareType.NotEqual:
                    return a.Equals(b) == false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// For val up to 4096, returns the smallest power of two not below val. For example, 100
        /// gives 128, and any val of 1 or less gives 1.
        /// </summary>
        public static int GetNextPow(this int val)
        {
            int _i = 0;
            for (; _i < 13; ++_i)
            {
                int log2 = 1 << _i;
                if (log2 >= val)
                {
                    return log2;
                }
            }
            return 1 << (_i + 1);
        }

        public static int GetNextPow(this float val)
        {
            return GetNextPow((int)val);
        }
    }
}
