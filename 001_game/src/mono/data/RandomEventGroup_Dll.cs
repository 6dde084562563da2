/*
 * Moves a random subset of living NPCs onto scene marker objects, making each one idle, visible
 * and interactive with the marker's yaw. The instance that most recently received OnSceneStart
 * stores itself in a static slot, so Execute can trigger Run without holding a reference. Run
 * filters out missing or dead NPCs, has ArrayRandom_ListMode pick a selection sized by qty from
 * the candidates, and pairs the picked NPCs one-to-one with a shuffled copy of the markers.
 */
using System;
using game.mono.data.npc;
using game.physic;
using pure.database;
using pure.utils.memory;
using game.mono.mono;
using pure.utils;
using UnityEngine;
using SystemObject = System.Object;

namespace game.mono.data
{
    public abstract class RandomEventGroup_Dll : AwakableMono
    {
        /// <summary>
        /// Set in OnSceneStart, and replaced whenever another instance starts a scene; Execute does
        /// nothing while it is unset or its object is destroyed, through Unity's object-to-bool
        /// conversion.
        /// </summary>
        static RandomEventGroup_Dll s_instance;

        public static void Execute()
        {
            if (s_instance)
            {
                s_instance.Run();
            }
        }

        public override void OnSceneStart()
        {
            s_instance = this;
        }
        
        [System.Serializable]
        public class RandomEventUnit : IRandomElement
        {
            public NpcInstance_Dll npc;
            public float weight = 1;
            public float GetWeight() => weight;
        }
        
        public void Run()
        {
            // Both pooled lists are disposed when Run exits, including the early return when no
            // candidate survives the filter.
            using var _ = new RecycleListVO<RandomEventUnit>();
            using var __ = new RecycleListVO<RandomEventUnit>();
            var list = _.list;

            foreach (var unit in units)
            {
                var npc = unit.npc;
                if (!npc || npc.entity.mode == ActionMode.Dead) continue;
                list.Add(unit);
            }

            if (list.Count == 0) return;
            var items = __.list;
            ArrayRandom_ListMode.Random(list, items, qty);
            // The shuffle acts on this copy, so the order of the serialized positions array is
            // left as it is between runs.
            var copyPosition = new GameObject[positions.Length];
            Array.Copy(positions, copyPosition, positions.Length);
            copyPosition.Shuffle();
            // Extra NPCs beyond the number of markers stay where they are; for example, 3 picked
            // NPCs and 2 markers move only the first 2.
            var minCount = Math.Min(items.Count, copyPosition.Length);
            for (int i = 0; i < minCount; i++)
            {
                var guest = items[i].npc;
                if (!guest) continue;
                var iguest = guest.entity;
                IMovable imove = iguest;
                // A guest skipped here still uses up its paired marker, so fewer than minCount
                // NPCs may end up placed.
                if (iguest == null || iguest.mode == ActionMode.Dead) continue;
                var pos = copyPosition[i].transform.position;
                var angle = copyPosition[i].transform.eulerAngles;
                imove.MoveTo(pos);
                // Only the marker's Y rotation is used, as the entity's facing.
                iguest.orientation = angle.y;
                iguest.mode = ActionMode.Idle;
                iguest.visible = true;
                iguest.interactive = true;
            }
        }

        public int qty = 2;
        public RandomEventUnit[] units= new RandomEventUnit[0];
        public GameObject[]  positions= new GameObject[0];
    }
}
