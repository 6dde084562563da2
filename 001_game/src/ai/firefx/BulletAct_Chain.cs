/*
 * Draws a chain of pooled segment objects from the launching bullet's starting position to its
 * current position. OnStart begins loading the segment prefab and creates a container at the
 * launcher's position. Once the load finishes, each OnUpdate turns the container toward the
 * launcher and either tiles segments along the gap or stretches a single one. build_go grows and
 * shrinks the segment stack held in the context. The action ends with Success once the launcher is
 * gone, and with Failure after OnStop or a failed start.
 */
using System.Collections.Generic;

using UnityEngine;

using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.utils.memory;

using game.physic;

namespace game.ai.firefx
{
    [TreeAttribute("fxb:fxchain")]
    public sealed class BulletAct_Chain : BulletAction
    {
        public string asset;
        public BulletChainMode mode;
        public float size;

        /// <summary>
        /// Needs both a loadable prefab and a launcher that is an IBullet. Without either, the run
        /// is marked FAILURE and every OnUpdate reports Failure.
        /// </summary>
        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.reader = AssetUtils.Contains<GameObject>(asset) ?
                AssetUtils.Load<GameObject>(asset) :
                null;
            ctx.target = input.launcher as IBullet;
            if (ctx.reader != null && ctx.target != null)
            {
                // The chain's origin is fixed here and never updated, while its far end follows
                // the launcher's later positions.
                ctx.position = ctx.target.position;
                ctx.container = new GameObject("bulletChain").transform;
                ctx.container.localPosition = ctx.position;
                ctx.status = CompStatus.RUNING;
            }
            else
            {
                ctx.status = CompStatus.FAILURE;
            }
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);

            if (ctx.status == CompStatus.FAILURE)
            {
                return BehaviorStatus.Failure;
            }

            // Moves the loaded prefab into the context. Until the load task finishes, Running is
            // returned and no segment is built.
            if (ctx.reader != null && ctx.reader.isDone)
            {
                ctx.prefab = ctx.reader.asset;
                ctx.reader = null;
            }

            if (ctx.reader != null)
            {
                return BehaviorStatus.Running;
            }

            // When the launcher is gone or disposed, all segments go back to the pool and the
            // action succeeds.
            if (ctx.target == null || ctx.target.isDisposed)
            {
                build_go(0, ctx);
                ctx.status = CompStatus.COMPLETE;
            }
            else if (ctx.status == CompStatus.RUNING)
            {
                var p = ctx.target.position;
                var dir = p - ctx.position;
                ctx.container.LookAt(p);
                var far = dir.magnitude;
                // Tile fills the distance with segments of the given size, e.g. a distance
                // of 10 with size 2 gives 5 segments; the integer cast drops a partial last
                // segment.
                if (mode == BulletChainMode.Tile)
                {
                    build_go((int) (far / size), ctx);
                }
                else
                {
                    // Stretch mode uses one segment scaled along z, e.g. a distance of 10 with
                    // size 2 gives a z scale of 5.
                    build_go(1, ctx);
                    ctx.children.Peek().localScale = new Vector3(1, 1, far / size);
                }
            }

            return ctx.status != CompStatus.RUNING ? BehaviorStatus.Success : BehaviorStatus.Running;
        }

        /// <summary>
        /// Keeps exactly count segments in the stack. A new segment is placed size times its index
        /// along the container's local z, which LookAt aims at the target. Its local position is
        /// set before SetParent with worldPositionStays false, so the value is kept as the offset.
        /// Shrinking pops the most recently added segments, which are the farthest, first.
        /// </summary>
        void build_go(int count, Context ctx)
        {
            if (count > ctx.children.Count)
            {
                while (ctx.children.Count < count)
                {
                    var go = GameObjectPool.Get(ctx.prefab, LifeMode.LongLife);
                    var tr = go.transform;
                    tr.localPosition = new Vector3(0, 0, size * ctx.children.Count);
                    tr.SetParent(ctx.container, false);
                    go.SetActive(true);
                    ctx.children.Push(tr);
                }
            }
            if (count < ctx.children.Count)
            {
                while (ctx.children.Count > count)
                {
                    GameObjectPool.Back(ctx.children.Pop().gameObject);
                }
            }
        }

        /// <summary>
        /// Returns all segments and sets FAILURE, so a later OnUpdate reports Failure.
        /// </summary>
        protected override void OnStop(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            build_go(0, ctx);
            ctx.status = CompStatus.FAILURE;
        }

        class Context : BTContext
        {
            public Vector3 position;
            public IBullet target;
            public Transform container;
            public GameObject prefab;
            public IAssetTask<GameObject> reader;
            public Stack<Transform> children = new Stack<Transform>();
        }
    }
}
