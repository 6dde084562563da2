/*
 * Moves a bullet along the path recorded in an animation clip. OnStart fetches the prefab from the
 * pool by file name or reads it from the asset store, then takes an instance. It keeps the
 * instance's Animation clip in the per-run context, together with the bullet's starting rotation
 * and position. Each OnUpdate samples the clip at the elapsed time onto the instance, rotates the
 * instance's position by the start rotation and offsets it by the start position to place the
 * bullet. Cleaning the context returns the instance to the pool.
 */
using UnityEngine;

using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.utils.fileTools;
using pure.utils.memory;

using game.ai.entity;
using game.ai.firefx;
using game.physic;

namespace game.ai.firefx
{
    [TreeAttribute("fbx:animationmove")]
    public class BulletAct_AnimationMove : BulletAction
    {
        public string asset;
        public OrientMode orientMode;

        /// <summary>
        /// A prefab that is in neither the pool nor the asset store ends the action at once, and no
        /// pooled instance is taken.
        /// </summary>
        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            GameObject prefab;
            if (!GameObjectPool.TryGetPrefab(FileTools.GetFileName(asset), LifeMode.LongLife, out prefab))
            {
                prefab = AssetUtils.Read<GameObject>(asset).asset;
                if (!prefab)
                {
                    ctx.status = CompStatus.COMPLETE;
                    return;
                }
            }
            var bullet = input.bullet;
            var go = GameObjectPool.Get(prefab, LifeMode.LongLife);
            if (ctx.setup(go))
            {
                ctx.rotate = bullet.rotate;
                ctx.position = bullet.position;
                bullet.orientMode = orientMode;
                ctx.startTime = input.now;
                ctx.status = CompStatus.RUNING;
            }
            else
            {
                ctx.clear();
                ctx.status = CompStatus.COMPLETE;
            }
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);

            if (ctx.status == CompStatus.RUNING)
            {
                // Elapsed seconds since start; at t=0 the bullet is not moved. Example: the bullet
                // starts at (5,0,0) with identity rotation, and the clip puts the instance at
                // (0,0,2) after 0.5s, so the bullet moves to (5,0,2).
                var t = (float) (input.now - ctx.startTime);
                if (t > 0)
                {
                    var b = input.bullet;
                    ctx.clip.SampleAnimation(ctx.path, t);
                    var v = ctx.rotate * ctx.path.transform.position;
                    UpdateRotate(v, b);
                    b.MoveTo(ctx.position + v);
                }
                // This check comes after sampling, so the last sample lands at a time just past
                // the clip length before the action completes.
                if (t > ctx.clip.length)
                {
                    ctx.status = CompStatus.COMPLETE;
                }
            }

            // Both a finished clip and a failed start give Success.
            return ctx.status != CompStatus.RUNING ? BehaviorStatus.Success : BehaviorStatus.Running;
        }

        class Context : BTContext
        {
            public GameObject path { get; private set; }
            public AnimationClip clip { get; private set; }
            public double startTime;

            public Quaternion rotate;
            public Vector3 position;

            /// <summary>
            /// The instance is accepted only when it carries an Animation with a clip. The clip is
            /// switched to legacy mode before it is sampled.
            /// </summary>
            public bool setup(GameObject go)
            {
                var anim = go.GetComponent<Animation>();
                if (!anim)
                {
                    return false;
                }
                clip = anim.clip;
                if (!clip)
                {
                    return false;
                }
                clip.legacy = true;
                path = go;
                return true;
            }

            public void clear()
            {
                if (path)
                {
                    GameObjectPool.Back(path);
                    path = null;
                }
            }

            /// <summary>
            /// Runs when the behaviour tree cleans this context, and returns any instance still
            /// held to the pool.
            /// </summary>
            protected override void Clean()
            {
                base.Clean();
                clear();
            }
        }
    }
}
