/*
 * Scene-tree action that, on start, asks the skill bridge to apply the building buff for phase to
 * the host entity by id, then finishes at once with FAILURE and Failure from every update.
 */
using game.ai.firefx;
using game.lua;
using pure.behavior;
using pure.database.tree;
using UnityEngine;

namespace game.ai.scenetree
{
    [Tree("scene:actCallBuildingBuff")]
    public sealed class SceneAct_CallBuildingBuff : SceneActBase
    {
        public BuffPhase phase;
        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            BridgeSkillUtils.CallBuildBuff(input.host.id, phase);
            GetContext<DefaultContext>(input).status = CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            return BehaviorStatus.Failure;
        }
    }
}
