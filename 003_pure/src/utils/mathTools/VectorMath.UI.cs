using UnityEngine;

namespace pure.utils.mathTools
{
    public static partial class VectorMath
    {
        /// <summary>
        /// Scratch vertices of one UI quad, shared by the graphics of the main thread.
        /// </summary>
        public static readonly UIVertex[] vertex = new UIVertex[4];
    }
}
