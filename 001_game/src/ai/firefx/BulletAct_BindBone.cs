/*
 * Bullet action that pins the bullet to a bone of the host, the current target or the preset
 * target for a set duration. On start the context picks the entity and hashes the bone name. Each
 * update then moves the bullet to the bone slot plus offset. It also turns the bullet by the slot
 * rotation composed with the configured Euler rotation, in 2D or 3D as the bullet's orient mode
 * asks. The action succeeds once the duration is up.
 */
using UnityEngine;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.timeScale;
using game.ai.entity;
using game.physic;

namespace game.ai.firefx
{
    public enum BoneTarget
    {
        Host, 
        Target, 
        MainTarget, 
    }
    
    [TreeAttribute("fxb:bonefx", ScriptUsage.FxBullet)]
    public sealed class BulletAct_BindBone : BulletAction
    {
        /// <summary>
        /// State is kept per input, so one action definition can serve many bullets at once.
        /// </summary>
        private class Context : BTContext
        {
            public double prevTime;
            public double passTime;

            public IModelEntity target;
            public int bone;
            
            public void Start(BulletInput input, BulletAct_BindBone def)
            {
                IModelEntity target;
                // The entity is chosen once at start, and later target changes are not followed.
                switch (def.boneTarget)
                {
                    case BoneTarget.Host:
                        target = input.host;
                        break;
                    case BoneTarget.Target:
                        target = input.currentTarget;
                        break;
                    case BoneTarget.MainTarget:
                        target = input.presetTarget;
                        break;
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
                this.target = target;
                // An empty or null bone name uses bone hash 0.
                this.bone = !string.IsNullOrEmpty(def.boneName)? RoleBone.Hash(def.boneName) : 0;
                prevTime = input.now;
                passTime = 0;
                status = CompStatus.RUNING;
            }

            protected override void Clean()
            {
                base.Clean();
                prevTime = 0;
                passTime = 0;
            }
        }

        public float duration;
        public TimeScaleType durationScaleType;
        public BoneTarget boneTarget;
        public string boneName;
        public Vector3 offset;
        public Vector3 rotate;
        public Vector3 scale;

        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.Start(input, this);
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                // Time is checked before moving, so on the tick where the duration ends the bullet
                // keeps its last position.
                if (input.TimeUp(durationScaleType, duration, ref ctx.prevTime, ref ctx.passTime))
                {
                    ctx.status = CompStatus.COMPLETE;
                }
                else if(ctx.target != null)
                {
                    var slot = ctx.target.boneCollection.GetSlot(ctx.bone);
                    IBullet b = input.bullet;
                    b.MoveTo(slot.position + offset);
                    // The configured rotation is applied in the slot's local frame, after the
                    // bone's own rotation.
                    var quat = slot.rotate * Quaternion.Euler(rotate);
                    // Any other orient mode leaves the bullet's facing unchanged.
                    if (b.orientMode == OrientMode.Orient2D)
                    {
                        b.orientation = quat.eulerAngles.y;
                    }
                    else if (b.orientMode == OrientMode.Orient3D)
                    {
                        b.rotate = quat;
                    }
                }
            }
            return ctx.status == CompStatus.COMPLETE? BehaviorStatus.Success : BehaviorStatus.Running;
        }
    }
}
