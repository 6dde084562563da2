/*
 * Keeps a static registry of enabled groups: OnEnable adds each group once, OnDisable removes it,
 * and TryGet scans that list for a groupId, so only enabled groups can be found.
 */
using System.Collections.Generic;
using game.ui;
using UnityEngine;

namespace game.mono.data.npc
{
    /// <summary>
    /// A named group of NPCs, found by its name while enabled; guides lead to its location.
    /// </summary>
    public abstract class NpcGroup_Dll : MonoBehaviour
    {
        private static readonly List<NpcGroup_Dll> s_groups = new List<NpcGroup_Dll>();

        public string groupId;

        public Vector3 location => transform.position;

        /// <summary>
        /// Searched anew on every read, so it follows the current children, and this object itself
        /// counts.
        /// </summary>
        public MapGuideRange_Dll guideRange => GetComponentInChildren<MapGuideRange_Dll>();

        public static bool TryGet(string groupId, out NpcGroup_Dll group)
        {
            // When several enabled groups share a groupId, the one earliest in the list is
            // returned.
            foreach (var g in s_groups)
            {
                if (g.groupId == groupId)
                {
                    group = g;
                    return true;
                }
            }

            group = null;
            return false;
        }

        protected void OnEnable()
        {
            if (!s_groups.Contains(this)) s_groups.Add(this);
        }

        protected void OnDisable()
        {
            s_groups.Remove(this);
        }
    }
}
