/*
 * Scene action that fires a bullet effect prefab repeatedly at an offset from the host. After each
 * shot it waits interval, then fires again, up to loops shots, or without end when loops is -1.
 * Each shot is skipped while the host is still within distance of the previous fire position. Each
 * shot is a Runner registered on the main-thread ticker that loads the prefab, places and plays
 * it, and returns it to the pool once duration has passed. In Quick mode the action completes
 * without firing.
 */
using System.Collections;
using game.ai.entity;
using game.ai.scenetree;
using game.mediator;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.scene.asset;
using pure.stateMachine;
using pure.ticker;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;

namespace dorlabex.ai.scene
{
    public sealed class SceneAct_PlayOffsetBullet : SceneActBase
    {
        public string prefab;
        public float interval;
        /// <summary>
        /// Lifetime of each spawned effect, counted from when its Runner is created, so load time
        /// is included.
        /// </summary>
        public float duration;
        /// <summary>
        /// -1 repeats until the node is stopped; otherwise shots stop after this count.
        /// </summary>
        public int loops;
        public float distance;
        /// <summary>
        /// Only x and y are used: x maps to world X and y to world Z; z is not read.
        /// </summary>
        public Vector3 offset;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            // Quick mode skips the effect and completes immediately.
            if (input.mode == ProcessMode.Quick)
            {
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            ctx.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);

            if (ctx.status == CompStatus.RUNING && input.mode == ProcessMode.Quick)
                ctx.status = CompStatus.COMPLETE;
            else
            if (ctx.status == CompStatus.RUNING && input.now > ctx.dueTime)
            {
                // With dueTime starting at 0, the first shot fires on the first update.
                play_fx(input, ctx);
            }

            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
        }

        void play_fx(SceneInput input, Context ctx)
        {
            // Example: loops 3, interval 0.5 fires three shots 0.5 apart; on the next update past
            // the third due time currentLoop equals loops and the node completes.
            if (ctx.currentLoop < loops || loops == -1)
            {
                var character = input.host;
                var sqrDistance = (character.position - ctx.firePosition).sqrMagnitude;
                // Squared lengths are compared, avoiding a square root; the early return leaves
                // dueTime unchanged, so every update retries until the host moves far enough.
                if (sqrDistance < distance.Sqr()) return;
                
                ctx.firePosition = character.position + new Vector3(offset.x, 0, offset.y);

                ctx.currentLoop++;
                // Next shot is allowed only once input.now is strictly greater than this value.
                ctx.dueTime = input.now + interval;
                var process = new Runner(prefab, ctx.firePosition, character.orientation, duration);
                process.SetSourceKey(input.root.treeSourceKey);
                process.Start();
                ctx.status = CompStatus.RUNING;
                return;
            }

            ctx.status = CompStatus.COMPLETE;
        }

        class Context : BTContext
        {
            internal int currentLoop;
            internal double dueTime;

            /// <summary>
            /// Last position fired at; starts at the origin after Clean.
            /// </summary>
            internal Vector3 firePosition;

            protected override void Clean()
            {
                base.Clean();
                currentLoop = 0;
                dueTime = 0;
                firePosition = Vector3.zero;
            }
        }

        class Runner : ITicker
        {
            readonly string _asset;
            string _sourceKey;
            GameObject _instance;
            readonly float _due;
            Vector3 _position;
            Vector3 _euler;

            System.Collections.IEnumerator _process;

            internal Runner(string asset, Vector3 pos, float orient, float duration)
            {
                _asset = asset;
                _position = pos;
                _euler = new Vector3(0f, orient, 0f);
                // Absolute expiry in unscaled time, fixed here before loading begins.
                _due = SystemTime.unityUnScaleTime + duration;
            }

            internal Runner SetSourceKey(string val)
            {
                _sourceKey = val;
                return this;
            }

            internal void Start()
            {
                // Registered before the coroutine is created; Tick removes it again once the
                // effect expires.
                game.manager.EntityManager.mainThread.Add(this);
                _process = load_process();
            }

            IEnumerator load_process()
            {
                var loader = new PrefabLoader();
                var process = loader.Load(_asset, AssetLife.Application);
                while (process.MoveNext()) yield return null;
                if (!loader.prefab)
                {
                    // The tree's source key is included so the failing tree can be identified.
                    pure.utils.debug.GlobalLogger.Error(_sourceKey + ". prefab " + _asset + " lost");
                    yield break;
                }

                var go = GameObjectPool.Get(loader.prefab, LifeMode.SceneLife);
                GameObjectUtils.SetActive(go, true);
                go.transform.position = _position;
                go.transform.eulerAngles = _euler;

                var bullet = go.GetComponent<FxBulletPrefab_Dll>();
                if (bullet) bullet.Play();
                _instance = go;
            }

            void ITicker.Tick(double now)
            {
                if (_process != null && !_process.MoveNext())
                    _process = null;
                
                // Stays registered while loading or until the unscaled time passes _due.
                if (_process != null || SystemTime.unityUnScaleTime <= _due) 
                    return;
                
                game.manager.EntityManager.mainThread.Remove(this);
                // When loading failed there is no instance; the Runner is still removed.
                if (!_instance) return;
                GameObjectPool.Back(_instance);
            }
        }
    }
}
