/*
 * Groups map units. Check shows or hides each unit by its isVisible, shows the territory itself if
 * any unit is visible, and returns that result.
 */
using pure.utils.memory;
using UnityEngine.EventSystems;

namespace game.ui
{
    public abstract class MapUnitDll_Territory : UIBehaviour
    {
        public MapUnitBase[] units;

        internal bool Check()
        {
            var active = false;
            // Every unit is updated even after one is found visible. An empty array leaves the
            // territory hidden.
            for (int i = 0, j = units.Length; i < j; i++)
            {
                var unc = units[i].isVisible;
                if (unc) active = true;
                GameObjectUtils.SetActive(units[i].gameObject, unc);
            }

            GameObjectUtils.SetActive(gameObject, active);
            return active;
        }
    }
}
