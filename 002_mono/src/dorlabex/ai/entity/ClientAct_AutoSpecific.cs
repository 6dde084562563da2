/*
 * Runs the entity's IAuxSpecific attachment step by step. OnStart fails if the entity has none or
 * it is not Ready; otherwise it stores the attachment and sets the status to running. OnUpdate
 * calls MoveNext with the current time until that returns false, then completes.
 */
using game.ai.entity;
using pure.behavior;
using pure.database;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace dorlabex.ai.entity
{
    public class ClientAct_AutoSpecific : CpxAction
    {
        
        class Context:RpxContext
        {
            internal IAuxSpecific spec;

            protected override void Clean()
            {
                base.Clean();
                // Dropping the reference keeps the pooled context from holding the attachment
                // between runs.
                spec = null;
            }
        }
        
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            
            var cxt = GetContext<Context>(input);
            var entity = input.GetEntity<IModelEntity>();
            var spec = entity.GetAttach<IAuxSpecific>();
            if (spec == null||!spec.Ready())
            {
                cxt.status = CompStatus.FAILURE;
                cxt.spec = null;
                return;
            }
            
            
            cxt.spec = spec;
            cxt.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var cxt = GetContext<Context>(input);

            // Only a running status advances. A FAILURE from OnStart, or a COMPLETE, is simply
            // reported again.
            if (cxt.status == CompStatus.RUNING)
            {
                if (cxt.spec != null)
                {
                    if (!cxt.spec.MoveNext(input.now))
                    {
                        cxt.status = CompStatus.COMPLETE;
                    }           
                }
                else
                {
                    cxt.status = CompStatus.COMPLETE;
                }
            }
            return cxt.status.Get();
        }
    }
}
