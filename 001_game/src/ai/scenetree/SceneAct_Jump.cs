/*
 * Plays a jump along a navigation jump path. OnStart resolves a Navigator_Dll by instance id,
 * fetches the jump path by id and direction, and starts a pooled TweenJumpRunner on the host.
 * OnUpdate ticks the runner until it is Done, then exits it and completes.
 */
using game.ai.runner;
using game.physic;
using pure.behavior;
using pure.database.tree;
using pure.physic;
using pure.utils.memory;

namespace game.ai.scenetree
{
    [TreeAttribute("scene:jump")]
    public sealed class SceneAct_Jump : SceneActBase
    {
        #region struct Context

        class Context : BTContext
        {
            public TweenJumpRunner runner;

            /// <summary>
            /// Exits a runner that is still active when the context is cleaned, so an interrupted
            /// jump does not stay entered.
            /// </summary>
            protected override void Clean()
            {
                if (runner != null)
                    runner.Exit();
                runner = null;
            }
        }

        #endregion

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            var nav = GameObjectUtils.InstanceIdToObject<Navigator_Dll>(navId);
            NavCppJumPath path;
            // A missing navigator, nav scene or jump path completes the action immediately, which
            // reports success.
            if (!nav || nav.navScene == null || !nav.navScene.GetJumpPathById(this.path, dir, out path))
            {
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            var runner = TweenJumpRunner.Get();
            runner.Set(input.host, path);
            runner.Enter();
            ctx.runner = runner;
            ctx.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.runner != null)
            {
                ctx.runner.Tick(input.now);
                if (ctx.runner.Done)
                {
                    ctx.runner.Exit();
                    ctx.runner = null;
                    ctx.status = CompStatus.COMPLETE;
                }
            }
            // Only COMPLETE gives Success; there is no quick-mode branch, so the jump runs in time
            // in every mode.
            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
        }

        #region 参数

        public int navId;
        public int path;
        public NavJumpDir dir;

        #endregion
    }
}
