/*
 * Plain shape structs: a serializable circle given by center and radius, and a sector that adds
 * orientation and angle.
 */
using System;
using UnityEngine;

namespace pure.utils.mathTools
{
    [Serializable]
    public struct ShapeCircle
    {
        public Vector3 position;
        public float radius;
    }

    public struct ShapeSector
    {
        public Vector3 position;
        public float orient;
        public float angle;
        public float radius;
    }
}
