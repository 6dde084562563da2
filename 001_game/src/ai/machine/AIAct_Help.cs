using game.ai.entity;
using game.ai.runner;
using pure.behavior;
using pure.stateMachine;
using pure.stateMachine.machine;
using UnityEngine;

namespace game.ai.machine
{
    [CpxAction("ai:help")]
    public class AIAct_Help : CpxAction
    {
        public float interval;
        public float threshold;
    }
}
