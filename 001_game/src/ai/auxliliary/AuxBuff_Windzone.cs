/*
 * Timed buff that adds a wind to the shared wind collection while attached. The wind is the
 * direction normalized and scaled by force, e.g. (3, 4) with force 2 gives (1.2, 1.6).
 */
using game.ai.entity;
using game.ai.personality.message;
using pure.stateMachine;
using UnityEngine;

namespace game.ai.auxliliary
{
    public sealed class AuxBuff_Windzone : TimeoutAuxiliary, IAuxBuff,IWindUnit
    {
        public long buffId { get; }
        public Vector2 wind { get; }

        public AuxBuff_Windzone(long id, double due, Vector2 dir, float force) : base(due)
        {
            buffId = id;
            wind = dir.normalized * force;
        }

        protected override void OnEnter()
        {
            WindCollection.Add(this);
        }

        protected override void OnExit()
        {
            WindCollection.Remove(this);
        }
    }
}
