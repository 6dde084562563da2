/*
 * Loads a prefab over several updates and adds it to the host's foot-effect renderer for duration.
 * OnStart creates the tryload iterator, and OnUpdate advances it by one step per update. After
 * loading, the action holds a reference until the host becomes inactive; it then releases the
 * reference and succeeds. If the prefab fails to load, the action succeeds and nothing is added.
 */
using System.Collections;
using game.ai.entity;
using game.ai.entity.foot;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.debug;
using pure.utils.memory;

namespace game.ai.scenetree
{
    [TreeAttribute("scene:footEffect")]
    public sealed class SceneAct_SetFootEffect : SceneActBase
    {
        public string prefab = string.Empty;
        public float duration;

        private class Context : BTContext
        {
            /// <summary>
            /// Handle from render.Add: Use is called after loading, and Release is called in Clear.
            /// </summary>
            internal IRefCounter counter;
            internal IEnumerator loading;

            internal void Clear()
            {
                if (counter != null)
                {
                    counter.Release();
                }

                // Nulling the handle lets Clear run both on finish and in Clean without a second
                // Release.
                counter = null;
            }

            protected override void Clean()
            {
                base.Clean();
                Clear();
            }
        }

        private IEnumerator tryload(IModelEntity host, Context ctx)
        {
            var loader = new PrefabLoader();
            var e = loader.Read(prefab);
            // Each inner loader step yields once, so the read is spread across updates.
            while (e.MoveNext())
            {
                yield return null;
            }

            if (!loader.prefab)
            {
                ctx.status = CompStatus.COMPLETE;
                yield break;
            }

            // One renderer per host: an existing one is reused, otherwise a new one is attached.
            var render = host.GetAttach<Aux_FootEffectRenderer>() ??
                         host.Attach(new Aux_FootEffectRenderer());
            ctx.counter = render.Add(loader.prefab, duration);
            ctx.counter.Use();
        }

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.status = CompStatus.RUNING;
            ctx.loading = tryload(input.host, ctx);
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            // While the iterator still has steps, the node reports Running.
            if (ctx.loading != null && !ctx.loading.MoveNext())
            {
                ctx.loading = null;
            }

            if (ctx.loading != null)
            {
                return BehaviorStatus.Running;
            }

            // After loading, the effect stays active for as long as the host is active.
            if (ctx.status == CompStatus.RUNING && !input.host.active)
            {
                ctx.Clear();
                ctx.status = CompStatus.COMPLETE;
            }

            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
        }
    }
}
