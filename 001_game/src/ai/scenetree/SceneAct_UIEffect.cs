/*
 * Scene-tree action that shows a prefab inside a UI panel for a time. OnStart opens the panel,
 * EmptyPanel_Main when none is named, and creates a coroutine that OnUpdate advances one step per
 * update. The coroutine resolves and loads the prefab, waits for the panel to become active,
 * places a pooled instance under it, plays it, then waits duration on the host entity's clock. The
 * context's Clean hides the panel and returns the instance to the pool.
 */
using System.Collections;
using game.ai.entity;
using game.mediator;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.scene.asset;
using pure.stateMachine;
using pure.utils.animation;
using pure.utils.debug;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.UI;

namespace game.ai.scenetree
{
    public sealed class SceneAct_UIEffect : SceneActBase
    {
        public string prefab;

        public float duration;

        public string panel;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.status = CompStatus.RUNING;
            ctx.entity = input.host;
            var reference = string.IsNullOrEmpty(panel) ? "EmptyPanel_Main" : panel;
            ctx.mediator = PanelManager.Open(reference);
            // Only created here; its first step runs on the first OnUpdate.
            ctx.process = process(ctx);
        }

        private IEnumerator process(Context ctx)
        {
            string uri;
            // An unresolvable address or a failed load ends the run with nothing shown; the opened
            // panel is still hidden by Clean.
            if (!AssetUtils.AddressToPath<GameObject>(prefab, out uri))
            {
                ctx.status = CompStatus.FAILURE;
                yield break;
            }

            PrefabLoader loader = new PrefabLoader();
            var        loading = loader.Load(uri);
            while (loading.MoveNext())
                yield return null;
            if (!loader.prefab)
            {
                ctx.status = CompStatus.FAILURE;
                yield break;
            }

            while (!ctx.mediator.active)
                yield return null;
            
            ctx.instance = GameObjectPool.Get(loader.prefab);
            // false keeps the prefab's local position, rotation and scale relative to the panel
            // instead of its world placement.
            ctx.instance.transform.SetParent(ctx.mediator.transform, false);
            GameObjectUtils.SetActive(ctx.instance, true);
            // An FxBulletPrefab_Dll component takes priority; the legacy Animation is rewound and
            // played only when there is none.
            if (!try_play_fx(ctx.instance))
            {
                try_play_animation(ctx.instance);
            }

            // Timed on the host entity's own clock, not frame time.
            var now = ctx.entity.time.time;
            while (ctx.entity.time.time - now <duration)
                yield return null;
            ctx.status = CompStatus.FAILURE;
        }

       
        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.RUNING && ctx.process != null)
            {
                if (!ctx.process.MoveNext())
                {
                    ctx.process = null;
                    ctx.status = CompStatus.FAILURE;
                }
            }

            // Unlike the other scene actions here, this reports Running, not Success, while work
            // remains.
            return ctx.status == CompStatus.FAILURE ? BehaviorStatus.Failure : BehaviorStatus.Running;
        }

        private static bool try_play_fx(GameObject o)
        {
            var fx = o.GetComponent<FxBulletPrefab_Dll>();
            if (fx)
            {
                fx.Play();
            }

            // Converts through Unity object truthiness: true only when the component exists.
            return fx;
        }

        private static void try_play_animation(GameObject o)
        {
            var anim = o.GetComponent<Animation>();
            if (anim)
            {
                anim.Rewind();
                anim.Play(PlayMode.StopAll);
            }
        }

        private class Context : BTContext
        {
            internal GameObject    instance;
            internal MediatorCore mediator;
            internal IEnumerator   process;
            internal IModelEntity  entity;

            protected override void Clean()
            {
                base.Clean();
                clear();
            }

            private void clear()
            {
                process = null;
                if (mediator != null)
                {
                    mediator.Hide();
                    mediator = null;
                }

                if (instance)
                {
                    GameObjectPool.Back(instance);
                    instance = null;
                }
            }
        }
    }
}
