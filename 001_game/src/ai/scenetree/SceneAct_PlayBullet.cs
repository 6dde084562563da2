/*
 * Scene-tree action that repeatedly spawns an effect prefab at the host's position and facing.
 * Once the due time has passed, OnUpdate calls play_fx, which fires only while loops remain and
 * the host has moved far enough from the last firing point, then sets the next due time. Each shot
 * is a Runner that registers itself as a ticker on EntityManager.mainThread, loads and shows the
 * prefab, and returns it to the pool after its own duration, so shots outlive the run that fired
 * them.
 */
using System.Collections;
using game.ai.entity;
using game.manager;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.ticker;
using pure.utils.debug;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;

namespace game.ai.scenetree
{
    public sealed class SceneAct_PlayBullet : SceneActBase
    {
        private class Context : BTContext
        {
            /// <summary>
            /// Shots fired so far in this run, compared with loops, where -1 means no limit.
            /// </summary>
            internal int currentLoop;
            internal double dueTime;
            /// <summary>
            /// Starts at Vector3.zero, so the first shot's distance test is measured from the world
            /// origin.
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

        public string prefab;

        public float interval;

        public float duration;

        public int loops;

        public float distance;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (input.mode == ProcessMode.Quick)
            {
                ctx.status = CompStatus.FAILURE;
            }
            else
            {
                ctx.status = CompStatus.RUNING;
            }
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.RUNING && input.mode == ProcessMode.Quick)
            {
                ctx.status = CompStatus.FAILURE;
            }
            else if (ctx.status == CompStatus.RUNING && input.now > ctx.dueTime)
            {
                play_fx(input, ctx);
            }

            return ctx.status == CompStatus.FAILURE ? BehaviorStatus.Failure : BehaviorStatus.Success;
        }

        private void play_fx(SceneInput input, Context ctx)
        {
            // loops 0 ends the run on the first attempt without firing.
            if (ctx.currentLoop < loops || loops == -1)
            {
                var host = input.host;
                var distanceSqr = (host.position - ctx.firePosition).sqrMagnitude;
              
                // Fires when the host is at least distance away: distance 3 needs a squared
                // distance of 9 or more, so a move of 2 units (4) waits. A skipped shot leaves
                // dueTime unchanged, so it is retried on each later update.
                if (!(distanceSqr < distance.Sqr()))
                {
                    ctx.firePosition = host.position;
                    ctx.currentLoop++;
                    ctx.dueTime = input.now + interval;

                    // The orientation value becomes the y Euler angle of the instance.
                    new Runner(prefab, host.position, host.orientation, duration).SetSourceKey(input.root.treeSourceKey).Start();
                    ctx.status = CompStatus.RUNING;
                }
            }
            else
            {
                ctx.status = CompStatus.FAILURE;
            }
        }

        private class Runner : ITicker
        {
            private readonly string                 _asset;
            private readonly float                  _due;
            private          string                 _sourceKey;
            private          GameObject             _instance;
            private          Vector3                _position;
            private          Vector3                _euler;
            private          IEnumerator            _process;
            internal         Runner(string asset, Vector3 pos, float orient, float duration)
            {
                _asset = asset;
                _position = pos;
                _euler = new Vector3(0, orient, 0);
                // Lifetime counts from construction in unscaled time, so time scaling does not
                // stretch it and loading time is included.
                _due = SystemTime.unityUnScaleTime + duration;
            }

            internal Runner SetSourceKey(string val)
            {
                _sourceKey = val;
                return this;
            }

            internal void Start()
            {
                EntityManager.mainThread.Add(this);
                _process = load_process();
            }

            private IEnumerator load_process()
            {
                PrefabLoader loader = new PrefabLoader();
                var process = loader.Load(_asset);
                while (process.MoveNext())
                    yield return null;

                if (!loader.prefab)
                {
                    // A missing prefab is only logged with the tree's source key; the Runner still
                    // removes itself once its time is up.
                    GlobalLogger.Error($"{_sourceKey}. prefab {_asset} lost");
                    yield break;
                }

                var instance = GameObjectPool.Get(loader.prefab);
                GameObjectUtils.SetActive(instance, true);
                instance.transform.position = _position;
                instance.transform.eulerAngles = _euler;
                var fx = instance.GetComponent<pure.scene.asset.FxBulletPrefab_Dll>();
                if (fx)
                {
                    fx.Play();
                }

                _instance = instance;
            }

            void ITicker.Tick(double now)
            {
                if (_process != null && !_process.MoveNext())
                    _process = null;

                // Removal needs both a finished load and an expired lifetime, so a load slower
                // than duration delays it until the load completes.
                if (_process == null && SystemTime.unityUnScaleTime > _due)
                {
                    EntityManager.mainThread.Remove(this);
                    if (_instance)
                    {
                        GameObjectPool.Back(_instance);
                    }
                }
            }
        }
    }
}
