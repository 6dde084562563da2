using System.Runtime.InteropServices;
using UnityEngine;

namespace pure.physic
{
    /// <summary>
    /// A point as the native nav library takes it, with the triangle, tile or layer offset it lies
    /// on (t).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct cpp_vector3
    {
        public float x;
        public float y;
        public float z;
        public int t;

        public cpp_vector3(float x, float y, float z, int t = -1)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.t = t;
        }

        public static implicit operator cpp_vector3(Vector3 v) => new cpp_vector3(v.x, v.y, v.z);

        public static implicit operator Vector3(cpp_vector3 v) => new Vector3(v.x, v.y, v.z);

        public override string ToString() => $"({x},{y},{z}:{t})";
    }

    /// <summary>
    /// The levels of the native libraries' log lines.
    /// </summary>
    public enum CppLogType
    {
        Log = 0,
        Warning = 1,
        Error = 2,
    }
}
