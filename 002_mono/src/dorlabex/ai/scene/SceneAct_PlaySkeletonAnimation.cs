/*
 * Scene action that opens a panel and plays a Spine animation from a prefab inside it. OnStart
 * opens the panel, which defaults to EmptyPanel_Main, and creates the process coroutine; OnUpdate
 * steps it while the context is running. The coroutine loads the prefab, waits for the panel to
 * become active, places an instance under it and starts animName looping on track 0. Completion
 * comes either after duration elapses, when duration is above 0, or from the Complete handler
 * after loopTime loops, whichever happens first. Context.Clean hides the panel and returns the
 * instance to the pool.
 */
using System.Collections;
using game.ai.scenetree;
using game.mediator;
using pure.assetdb;
using pure.behavior;
using pure.ticker;
using pure.utils.memory;
using UnityEngine;
using pure.database.tree;
using Spine;
using Spine.Unity;

namespace dorlabex.ai.scene
{
    public sealed class SceneAct_PlaySkeletonAnimation : SceneActBase
    {
        public string prefab, panel;
        public float duration;
        public int loopTime;
        public string animName;
        /// <summary>
        /// Held on the node, not in Context, so it is shared by every run of this node.
        /// </summary>
        private SkeletonGraphic _sg;
        
        /// <summary>
        /// Stored at OnStart so the Complete handler, which receives only a track entry, can finish
        /// the right context.
        /// </summary>
        Context context;
        /// <summary>
        /// Counts Complete events; reset to 0 only when loopTime is reached.
        /// </summary>
        private int _loopTime;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            context = GetContext<Context>(input);
            context.status = CompStatus.RUNING;
            var panel = string.IsNullOrEmpty(this.panel) ? "EmptyPanel_Main" : this.panel;
            context.mediator = PanelManager.Open(panel);
            context.process = process(context);
        }

        IEnumerator process(Context ctx)
        {
            // No prefab means nothing to play, so the action completes at once.
            if (string.IsNullOrEmpty(prefab))
            {
                ctx.status = CompStatus.COMPLETE;
                yield break;
            }

            var loader = new PrefabLoader();
            var process = loader.Load(prefab, AssetLife.Application);
            while (process.MoveNext()) yield return null;
            if (!loader.prefab)
            {
                ctx.status = CompStatus.COMPLETE;
                yield break;
            }

            while (!ctx.mediator.active) yield return null;
            ctx.instance = GameObjectPool.Get(loader.prefab, LifeMode.SceneLife);
            ctx.instance.transform.SetParent(ctx.mediator.transform, false);
            GameObjectUtils.SetActive(ctx.instance, true);

            try_play_animation(ctx.instance);

            // With duration 0 or below, only the loop count can complete the action.
            if (duration > 0)
            {
                var now = SystemTime.GetTime();
                while (SystemTime.GetTime() - now <= duration)
                    yield return null;
                // Clears track 0 with no mix time once the duration has passed.
                if (_sg)
                    _sg.AnimationState.SetEmptyAnimation(0, 0);
                
                ctx.status = CompStatus.COMPLETE;
            }
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);

            // The coroutine is no longer stepped once the status is complete, including when the
            // Complete handler finished it first.
            if (ctx.status == CompStatus.RUNING && ctx.process != null)
            {
                if (!ctx.process.MoveNext())
                    ctx.process = null;
            }

            if (ctx.status == CompStatus.COMPLETE)
                return BehaviorStatus.Success;

            return BehaviorStatus.Running;
        }

        void animationCompelete(TrackEntry track)
        {
            this._loopTime++;
            // Example: loopTime 2 completes on the second Complete event; 0 or below completes on
            // the first.
            if (_loopTime >= loopTime)
            {
                this._loopTime = 0;
                // Fades the track out using the track's own mix duration.
                this._sg.AnimationState.SetEmptyAnimation(track.TrackIndex, track.MixDuration);
                context.status = CompStatus.COMPLETE;
            }
        }

        void try_play_animation(GameObject o)
        {
            // Unsubscribes from the previous skeleton before switching to the new one.
            if (_sg)
                _sg.AnimationState.Complete -= this.animationCompelete;
            _sg = o.GetComponent<SkeletonGraphic>();
            if (!_sg)
                return;

            // Removing before adding stops a second subscription when a pooled instance comes back.
            _sg.AnimationState.Complete -= this.animationCompelete;
            _sg.AnimationState.Complete += this.animationCompelete;
            // Looping is on, so Complete fires once per loop and drives the counter.
            this._sg.AnimationState.SetAnimation(0, this.animName, true);
        }
        
        class Context : BTContext
        {
            internal MediatorCore mediator;
            internal IEnumerator process;
            internal GameObject instance;

            void clear()
            {
                process = null;

                // Hides the panel opened in OnStart before the instance is returned to the pool.
                if (mediator != null)
                {
                    mediator.Hide();
                    mediator = null;
                }

                if (!instance)
                    return;

                GameObjectPool.Back(instance);
                instance = null;
            }

            protected override void Clean()
            {
                base.Clean();
                clear();
            }
        }
    }
}
