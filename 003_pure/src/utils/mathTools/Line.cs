/*
 * A 2D line given by a point on it and a direction vector.
 */
using UnityEngine;

namespace pure.utils.mathTools
{
    public struct Line
    {
        public Vector2 point;
        public Vector2 direction;
    }
}
