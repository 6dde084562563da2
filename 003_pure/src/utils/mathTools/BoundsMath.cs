/*
 * Axis-by-axis tests between two axis-aligned boxes. Overalp is true only when the boxes share
 * volume. Contains is true when b lies inside a, and their faces may touch.
 */
using UnityEngine;
namespace pure.utils.mathTools
{
    public static class BoundsMath
    {
        public static bool Overalp(this Bounds a, in Bounds b)
        {
            for (int i = 0; i < 3; i++)
            {
                // The comparisons are strict, so boxes that only touch on a face do not overlap.
                if (b.max[i] <= a.min[i])
                    return false;
                if (b.min[i] >= a.max[i])
                    return false;
            }
            return true;
        }
        public static bool Contains(this Bounds a, in Bounds b)
        {
            for (int i = 0; i < 3; i++)
            {
                if (a.max[i] < b.max[i])
                    return false;
                if (a.min[i] > b.min[i])
                    return false;
            }
            return true;
        }
    }
}
