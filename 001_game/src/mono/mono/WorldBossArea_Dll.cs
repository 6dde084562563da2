/*
 * Maps boss NPC ids to event areas: each enabled component with an event area, taken from its own
 * object when unset, joins a static list, and TryGetArea picks uniformly at random among the areas
 * listing the id.
 */
using System;
using System.Collections.Generic;
using game.mono.area;
using UnityEngine;

namespace game.mono.mono {
    public abstract class WorldBossArea_Dll : MonoBehaviour {
        private static readonly List<WorldBossArea_Dll> areaList = new List<WorldBossArea_Dll>();
        /// <summary>
        /// Scratch list reused by TryGetArea and emptied after each call, so it holds no references
        /// between calls.
        /// </summary>
        private static readonly List<WorldBossArea_Dll> h_list  = new List<WorldBossArea_Dll>();

        public                                                 int[]           bossList = new int[0];
        public                                                 EventArea_Dll   area;

        public static bool TryGetArea(int npcId, out WorldBossArea_Dll area) {
            h_list.Clear();
            for (int i = 0; i < areaList.Count; i++) {
                WorldBossArea_Dll dll = areaList[i];
                if (dll.support_npc(npcId)) {
                    h_list.Add(dll);
                }
            }

            if (h_list.Count > 0) {
                // The upper bound is exclusive, so with three matches the index is 0, 1 or 2.
                int index = pure.ticker.GameTicker.systemRandom.Next(0, h_list.Count);
                area = h_list[index];
                h_list.Clear();
                return true;
            }

            area = null;
            return false;
        }

        protected void OnEnable() {
            if (!area) {
                area = GetComponent<EventArea_Dll>();
            }

            if (area) {
                // There is no Contains check, so each enable adds one entry and each disable
                // removes one.
                areaList.Add(this);
            }
        }

        private bool support_npc(int npcId) {
            if (!area) {
                return false;
            }

            for (int i = 0; i < bossList.Length; i++) {
                if (bossList[i] == npcId) {
                    return true;
                }
            }

            return false;
        }


        protected void OnDisable() {
            areaList.Remove(this);
        }
    }
}
