/*
 * Resolves targetObj from the host into a model entity and stores it in output.fxTarget, which
 * SceneAct_PlayFx reads to aim its shots. The action completes at once.
 */
using game.ai.entity;
using pure.behavior;
using pure.database.tree;
using UnityEngine;

namespace game.ai.scenetree
{
    [TreeAttribute("scene:setFxTarget")]
    public sealed class SceneAct_SetFxTarget : SceneActBase
    {
        public TargetObject targetObj;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            // An unresolved target throws a UnityException instead of returning a failure status.
            if (!targetObj.TryGet(input.host, out IModelEntity model))
            {
                throw new UnityException($"{targetObj} is not IModelEntity");
            }

            output.fxTarget = model;
            var ctx = GetContext<DefaultContext>(input);
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
