using game.ai.auxliliary;
using game.ai.entity;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;

namespace game.ai.firefx
{
    /// <summary>
    /// Locks a skill slot on the captured target for as long as this context lives.
    /// </summary>
    [TreeAttribute("fcx:lockslot", ScriptUsage.All)]
    public sealed class BulletCapture_LockSlot : BulletAction
    {
        class Context : BTContext
        {
            public Aux_SlotLockModifer modifier;
            public IModelEntity target;

            /// <summary>
            /// The modifier is detached from the target it was attached to, so Clean undoes
            /// OnStart.
            /// </summary>
            protected override void Clean()
            {
                base.Clean();
                if (modifier != null)
                    target.Detach<Aux_SlotLockModifer>(modifier);
                target = null;
                modifier = null;
            }
        }

        public int slot;


        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.status = CompStatus.RUNING;

            ctx.target = input.currentTarget;
            // The attached instance is kept so Clean can detach exactly this one and leave other
            // locks alone.
            ctx.modifier = ctx.target.Attach(new Aux_SlotLockModifer
            {
                slot = slot,
            });
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            return ctx.status != CompStatus.RUNING ? BehaviorStatus.Success : BehaviorStatus.Running;
        }
    }
}
