using UnityEngine;

namespace pure.utils.mesh.shatter
{
    /// <summary>
    /// Gives the uvs of the new face that cutting a hull lays over the cut.
    /// </summary>
    public abstract class UVMapper
    {
        /// <summary>
        /// The uv of a point of the cut face, whose plane has the given normal.
        /// </summary>
        public abstract Vector2 Map(Vector3 point, Vector3 planeNormal);
    }
}
