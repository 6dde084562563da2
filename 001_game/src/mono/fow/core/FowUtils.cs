using UnityEngine;

namespace game.mono.fow.core
{
    public static class FowUtils
    {
        private const float k_cast_height = 100000f;

        /// <summary>
        /// Whether cell (i, j) of a grid starting at (beginx, beginy) on the ground with cells
        /// deltax by deltay blocks sight: the highest surface under the cell's centre stands above
        /// heightRange. A cell with nothing under it is open.
        /// </summary>
        public static bool IsObstacle(float beginx, float beginy, float deltax, float deltay, float heightRange, int i, int j)
        {
            var origin = new Vector3(beginx + (i + 0.5f) * deltax, k_cast_height, beginy + (j + 0.5f) * deltay);
            return Physics.Raycast(new Ray(origin, Vector3.down), out var hit, float.PositiveInfinity, ~0)
                   && hit.point.y > heightRange;
        }
    }
}
