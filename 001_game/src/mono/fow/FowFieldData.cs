/*
 * Holds a sphere's center and radius for fog exploration, and stores the squared radius at
 * construction, so a radius of 3 gives 9.
 */
using pure.utils.mathTools;
using UnityEngine;

namespace game.mono.fow
{
    // 增加个球型结构
    public class FowFieldData
    {
        public float radiusSquare; // 半径平方
        public Vector3 position;
        public float radius;

        public FowFieldData(Vector3 p, float r)
        {
            position = p;
            radius = r;
            radiusSquare = r.Sqr();
        }
    }
}
