/*
 * Both start and update throw an exception, so a tree that reaches this node fails with that
 * exception.
 */
using game.ai.entity;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.utils.animation;
using pure.utils.tween;

namespace game.ai.machine
{
    [CpxAction("ai:onkill")]
    public class AIAct_OnKill: CpxAction
    {
        public bool playAnim;
        public float duration;
        public int maxAngles;
        public EaseType easeType;
        public float awayDuration;

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            throw new System.Exception("method should be obsolute");
        }


        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            throw new System.Exception("method should be obsolute");
        }
    }
}
