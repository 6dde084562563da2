using game.ai.entity;
using game.ai.machine.vo;
using game.lua;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;

namespace game.ai.firefx
{
    /// <summary>
    /// Adds a buff to the captured target, which is removed again when the context is cleaned.
    /// </summary>
    [TreeAttribute("fcx:addbuff", ScriptUsage.All)]
    public sealed class BulletCapture_AddBuff : BulletAction
    {
        class Context : BTContext
        {
            /// <summary>
            /// -1 means no buff is held.
            /// </summary>
            public long buffId = -1;
            public IModelEntity target;

            protected override void Clean()
            {
                base.Clean();
                // Only a successful add stores the target, so a failed add never removes anything.
                if (target != null)
                    BridgeSkillUtils.RemoveBuff(target.id, buffId);

                target = null;
                buffId = -1;
            }
        }

        public int buffId;
        public float duration = -1;
        public int overlap = -1;


        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.status = CompStatus.RUNING;

            var target = input.currentTarget;

            var buffVo = new FxBuffVO
            {
                hostId = input.host.id,
                targetId = target.id,
                buffId = buffId,
                duration = duration,
                maxOverlay = overlap
            };

            // The bridge returns the new buff instance id, or -1 on failure.
            var suceed = BridgeSkillUtils.AddBuff(buffVo);

            if (suceed != -1)
                ctx.target = target;

            ctx.buffId = suceed;
        }

        /// <summary>
        /// Stays RUNNING until something outside changes the status; the buff lives as long as this
        /// context.
        /// </summary>
        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            return ctx.status != CompStatus.RUNING ? BehaviorStatus.Success : BehaviorStatus.Running;
        }
    }
}
