/*
 * Scene action that forwards its pool, content and prefab settings to LogManager.Log, with null as
 * the last argument, and finishes at once. OnStart completes the context, so OnUpdate returns
 * Success on its first call.
 */
using game.ai.scenetree;
using game.ui;
using pure.behavior;
using pure.database.tree;

namespace dorlabex.ai.scene
{
    public sealed class SceneAct_FlyText : SceneActBase
    {
        public int pool;
        public string content;
        public string prefab;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);

            LogManager.Log(pool, content, prefab, null);

            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var context = GetContext<DefaultContext>(input);
            return context.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Failure;
        }
    }
}
