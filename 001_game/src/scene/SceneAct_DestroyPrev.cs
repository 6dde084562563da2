/*
 * Disposes the scene that preceded the current one: OnStart fires the dispose trigger on the
 * previous scene's state machine and keeps the action running until that scene reports isDisposed.
 * With no previous scene it completes at once, and in scene-debug mode it first disposes all
 * entities through EntityManager.
 */
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine.machine;

namespace game.scene
{
    [CpxAction("sce:dispose_prev")]
    public sealed class SceneAct_DestroyPrev : CpxAction
    {
        private class Context : RpxContext
        {
            public SceneEntity prev;
            protected override void Clean()
            {
                prev = null;
            }
        }
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var scene = input.GetEntity<SceneEntity>();
            scene.Print("SceneAct_DestroyPrev OnStart");
            var ctx = GetContext<Context>(input);
            ctx.prev = scene.previous;
            if (ctx.prev == null)
            {
                fake_clear();
                ctx.status = CompStatus.COMPLETE;
                return;
            }
            ctx.prev.runtimeController.GetParam().SetTrigger(SceneMachineType.TRIGGER_DISPOSE);
            ctx.status = CompStatus.RUNING;
        }
        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            // The null check covers the no-previous path, where status is already COMPLETE from
            // OnStart.
            if (ctx.prev != null && ctx.prev.isDisposed)
            {
                ctx.status = CompStatus.COMPLETE;
            }
            return ctx.status.Get();
        }
        /// <summary>
        /// Called only when there is no previous scene; it disposes every entity when asset scene
        /// debugging is on and otherwise does nothing.
        /// </summary>
        private static void fake_clear()
        {
            if (AssetUtils.isSceneDebuging)
            {
                game.manager.EntityManager.DisposeAll();
            }
        }
    }
}
