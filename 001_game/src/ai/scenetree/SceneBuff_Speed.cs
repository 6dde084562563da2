/*
 * Scene act node that scales its host's speed while it is active. OnStart attaches a new
 * SpeedMuliplier carrying ceoff to the host and stores both in a per-input context. OnUpdate
 * always reports Running, so the node never finishes by itself; the multiplier is detached only
 * when the context's Clean runs.
 */
using game.ai.auxliliary;
using game.ai.entity;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using XLua;

namespace game.ai.scenetree
{
    [Tree("scene:optSpeed")]
    public sealed class SceneBuff_Speed : SceneActBase
    {
        public float ceoff;

        class Context : BTContext
        {
            internal SpeedMuliplier multiplier;
            internal IModelEntity host;

            /// <summary>
            /// The fields are cleared before detaching, and Detach is skipped if either was never
            /// set.
            /// </summary>
            protected override void Clean()
            {
                base.Clean();
                var m = this.host;
                var move = this.multiplier;
                this.host = null;
                this.multiplier = null;
                if (m != null && move != null)
                {
                    m.Detach(move);
                }
            }
        }

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.host = input.host;
            ctx.multiplier = new SpeedMuliplier() {ceoff = this.ceoff};
            input.host.Attach(ctx.multiplier);
            ctx.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            return BehaviorStatus.Running;
        }
    }
}
