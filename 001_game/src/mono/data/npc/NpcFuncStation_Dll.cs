using game.ai.entity;
using game.lua;
using UnityEngine;
using XLua;

namespace game.mono.data.npc
{
    /// <summary>
    /// A travel station on an NPC: known to the StationManager by stationId while enabled. Units
    /// arriving by it are put down around it, within radius; a unit may leave by it when it
    /// stands that close.
    /// </summary>
    public abstract class NpcFuncStation_Dll : NpcFuncData
    {
        public int stationId;

        public float radius = 2;

        public override int funcType => (int) NpcFunc.Station;

        /// <summary>
        /// The entity of the NPC the station stands on, null before it is made.
        /// </summary>
        public IModelEntity entity
        {
            get
            {
                var npc = GetComponentInParent<NpcInstance_Dll>();
                return npc ? npc.entity : null;
            }
        }

        /// <summary>
        /// A point on the ground around the station, within radius.
        /// </summary>
        public Vector3 random_position()
        {
            var angle = Random.value * Mathf.PI * 2;
            var dist = Random.value * radius;
            return transform.position + new Vector3(Mathf.Sin(angle) * dist, 0, Mathf.Cos(angle) * dist);
        }

        /// <summary>
        /// Puts en down at the station and answers true.
        /// </summary>
        public void enter(IModelEntity en, LuaFunction call)
        {
            en.MoveTo(random_position());
            call?.Action(true);
        }

        /// <summary>
        /// Answers whether en stands close enough to leave by the station.
        /// </summary>
        public void pass(IModelEntity en, LuaFunction call)
        {
            var d = transform.position - en.position;
            d.y = 0;
            call?.Action(d.magnitude <= radius + en.radius);
        }

        protected virtual void OnEnable()
        {
            StationManager.Add(this);
        }

        protected virtual void OnDisable()
        {
            StationManager.Remove(this);
        }
    }
}
