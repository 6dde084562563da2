/*
 * Transition condition that passes when the entity's auto-mode state, tested against mode, equals
 * compare.
 */
using game.ai.client;
using game.ai.entity;
using pure.assetdb;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace game.ai.machine
{
    [CpxCondition("ai:isAutoMode", ScriptUsage.GameDefined)]
    public class ClientCon_IsAutoMode : CpxCondition
    {
        public AutoMode mode;
        public bool compare;


        private bool get_value(IComplexEntity en)
        {
            if (null == en)
            {
                return false;
            }

            var aux = en.GetAttach<Aux_AutoMode>();
            // A null entity, an entity that is not an IModelEntity, or a missing Aux_AutoMode
            // attach reads as false; any bit shared with mode reads as true.
            return aux != null && (aux.auto & mode) != 0;
        }

        protected override bool CheckValidate(in TransitionContext ctx)
        {
            return get_value(ctx.entity as IModelEntity) == compare;
        }
    }
}
