/*
 * Registers each enabled region in a static list, added once in OnEnable and dropped in OnDisable;
 * TryGetRegionOut scans that list for a matching id and gives null with false when none matches.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game.mono.data.npc
{
    /// <summary>
    /// A place NPCs belong to; enabled regions can be found by their guid.
    /// </summary>
    public abstract class NpcRegion_Dll : MonoBehaviour
    {
        private static readonly List<NpcRegion_Dll> s_regions = new List<NpcRegion_Dll>();

        [pure.refactor.ComponentGUID]
        public long id;

        public static bool TryGetRegionOut(long id, out NpcRegion_Dll region)
        {
            // This is a linear scan, so when regions share an id, the one listed first wins.
            foreach (var r in s_regions)
            {
                if (r.id == id)
                {
                    region = r;
                    return true;
                }
            }
            region = null;
            return false;
        }

        protected void OnEnable()
        {
            if (!s_regions.Contains(this))
            {
                s_regions.Add(this);
            }
        }

        protected void OnDisable()
        {
            s_regions.Remove(this);
        }
    }
}
