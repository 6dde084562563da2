/*
 * Base for map units that report whether they should be shown; MapUnitDll_Territory reads
 * isVisible to toggle each unit.
 */
using UnityEngine.EventSystems;

namespace game.ui
{
    public abstract class MapUnitBase : UIBehaviour
    {
        public abstract bool isVisible { get; }
    }
}
