using game.ai.auxliliary;
using game.ai.entity;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;

namespace game.ai.firefx
{
    /// <summary>
    /// Scales the captured target's speed by multiple until the context is cleaned.
    /// </summary>
    [TreeAttribute("fcx:speeddown", ScriptUsage.All)]
    public sealed class BulletCapture_SpeedSlow : BulletAction
    {
        class Context : BTContext
        {
            public SpeedMuliplier modifier;
            public IModelEntity target;

            /// <summary>
            /// Detaching this exact modifier leaves any other speed modifiers on the target in
            /// place.
            /// </summary>
            protected override void Clean()
            {
                base.Clean();
                if (modifier != null)
                    target.Detach<SpeedMuliplier>(modifier);
                target = null;
                modifier = null;
            }
        }

        public float multiple;


        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.status = CompStatus.RUNING;

            ctx.target = input.currentTarget;
            // The instance is kept so Clean removes only this slow.
            ctx.modifier = ctx.target.Attach(new SpeedMuliplier
            {
                ceoff = multiple,
            });
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            return ctx.status != CompStatus.RUNING ? BehaviorStatus.Success : BehaviorStatus.Running;
        }
    }
}
