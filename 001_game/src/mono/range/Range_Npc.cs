/*
 * Draws an NPC range gizmo whose colour mixes one channel per usage flag.
 */
using UnityEngine;

namespace game.mono.range {
    [System.Serializable]
    public class Range_Npc : RangeBase {
        public       NpcRangeUsage usage;

        /// <summary>
        /// Starting from black, each set flag adds its channel, so CallHelp with Chase gives
        /// magenta and all three give white.
        /// </summary>
        public override void DrawGizmo(Transform transform) {
            Color col = Color.black;
            if ((usage & NpcRangeUsage.CallHelp) != 0) {
                col += Color.blue;
            }

            if ((usage & NpcRangeUsage.Chase) != 0) {
                col += Color.red;
            }

            if ((usage & NpcRangeUsage.Investigate) != 0) {
                col += Color.green;
            }

            DrawGizmo(transform, col);
        }
    }
}
