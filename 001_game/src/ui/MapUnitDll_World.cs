/*
 * On enable, runs Check on each territory and packs the results into a bit mask, with bit i set
 * when territory i is visible. The mask goes to the blur mask's seed. Example: territories 0 and 2
 * visible give seed 5.
 */
using UnityEngine.EventSystems;

namespace game.ui
{
    public abstract class MapUnitDll_World : UIBehaviour
    {
        public MultiBlurMask_Dll mask;
        public MapUnitDll_Territory[] territories;

        protected override void OnEnable()
        {
            long seed = 0L;
            for (int i = 0, j = territories.Length; i < j; i++)
            {
                if (territories[i].Check())
                    seed |= (1L << i);
            }

            if (mask)
                mask.seed = seed;
        }
    }
}
