/*
 * Works out which fog grid cells lie inside the attached EventArea_Dll and stores their flat
 * indices in data. Calc samples one world point per cell of the effect's grid and keeps the cells
 * the area reports as in range.
 */
using game.mono.area;
using pure.utils.memory;
using UnityEngine;

namespace game.mono.fow
{
    public abstract class FowOpenArea_Dll:MonoBehaviour
    {
        public int[] data = new int[]{};
        public EventArea_Dll area;
        
        public static void Calc(FowEffect_Dll eff, FowOpenArea_Dll data)
        {
            if (!data)
            {
                return;
            }
            var area = data.area;
            if (area == null)
            {
                Debug.LogError($"{data} has no EventArea");
                return;
            }
            eff.GetSize(out var size, out var mapSizeVector2, out var _);
            // Cell size in world units: a map 100 wide over 50 cells gives a stepX of 2.
            var stepX = mapSizeVector2.x / size.w;
            var stepZ = mapSizeVector2.y / size.h;
            // The list is pooled and released when the holder is disposed at the end of scope, and
            // ToArray copies the indices out before that.
            using var holder = new RecycleListVO<int>();
            var list = holder.list;
            var position = new Vector3();
            for (int i = 0; i < size.w; ++i)
            {
                for (int j = 0; j < size.h; ++j)
                {
                    // Samples each cell's corner at height 0 with no origin offset, so cell (3,1)
                    // with step 2 tests (6,0,2).
                    position = new Vector3(stepX * i, 0, stepZ * j);
                    if (area.InRange(position))
                    {
                        // Row-major index: with w 50, cell (3,1) becomes 53.
                        int index = j * size.w + i;
                        list.Add(index);
                    }
                }
            }
            data.data = list.ToArray();
        }
    }
}
