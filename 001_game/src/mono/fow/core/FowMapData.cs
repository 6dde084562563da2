/*
 * Stores a width-by-height obstacle grid that is built at runtime, as isPregeneration is false.
 * Call GenerateMapData after construction to fill it; until then every cell reads false.
 */
using UnityEngine;


namespace game.mono.fow.core
{
    public class FowMapData : IFowMapData
    {
        public bool isPregeneration => false;
        public int width { get; private set; }
        public int height { get; private set; }

        bool[,] _mapData;

        /// <summary>
        /// i runs over width and j over height, and an index out of range throws
        /// IndexOutOfRangeException.
        /// </summary>
        public bool this[int i, int j]
        {
            get
            {
                return _mapData[i, j];
            }
        }


        public FowMapData(int w, int h)
        {
            _mapData = new bool[w, h];
            width = w;
            height = h;
        }

        public void GenerateMapData(float beginx, float beginy, float deltax, float deltay, float heightRange)
        {
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    // Each cell's flag comes from FowUtils.IsObstacle, using the grid origin, the
                    // cell step and the height range.
                    _mapData[i, j] = FowUtils.IsObstacle(beginx, beginy, deltax, deltay, heightRange, i, j);
                }
            }
        }
    }

}
