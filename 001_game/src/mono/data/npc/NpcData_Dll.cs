using game.ai.entity;
using UnityEngine;

namespace game.mono.data.npc
{
    /// <summary>
    /// What an NPC prefab is: its npc id, its relation to the player and its head labels.
    /// </summary>
    public abstract class NpcData_Dll : MonoBehaviour
    {
        public int npcId;
        public Relation relation;
        public NpcLabel[] labels = new NpcLabel[0];
    }
}
