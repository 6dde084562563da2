/*
 * Groups a game object, an NPC instance and a component, and declares an empty abstract
 * MonoBehaviour base.
 */
using game.mono.data.npc;
using UnityEngine;

namespace game.debug
{
    public class PresaveContext
    {
        public GameObject go;
        public NpcInstance_Dll npc;
        public Component component;
    }

    public abstract class HostDebug_Dll : MonoBehaviour
    {
    }
}
