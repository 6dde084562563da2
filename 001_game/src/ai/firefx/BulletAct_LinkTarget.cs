/*
 * Attaches the bullet to one of the host's bones for a scaled duration and draws a link from it to
 * the target. The Context registers itself as a render modifier on the bullet. In Modify, a
 * Lighten_Dll found under the bullet's GameObject gets its end point set to the target's second
 * bone. OnUpdate keeps moving the bullet to the host's first bone until time runs out. Clean
 * unregisters the modifier.
 */
using game.ai.entity;
using game.mono.fx;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.physic;
using pure.utils.timeScale;

namespace game.ai.firefx
{
    [TreeAttribute("fbx:link_target", ScriptUsage.BULLET)]
    public sealed class BulletAct_LinkTarget : BulletAction
    {
        public float duration;
        public TimeScaleType durationScaleType;
        public string boneA;
        public string boneB;

        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            GetContext<Context>(input).Start(input, this );
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            Context ctx = GetContext<Context>(input);

            if (ctx.status == CompStatus.RUNING)
            {
                if (input.TimeUp(durationScaleType, duration, ref ctx.prevTime, ref ctx.passTime))
                {
                    ctx.status = CompStatus.COMPLETE;
                }
                else
                {
                    // The bullet follows the host's bone while running. On the update where time
                    // runs out it is not moved.
                    var slot = input.host.boneCollection.GetSlot(ctx.boneA);
                    input.bullet.MoveTo(slot.position);
                }
            }

            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
        }

        class Context : BTContext, IBulletRenderModifier
        {
            internal double prevTime;
            internal double passTime;
            IModelEntity _target;
            IBullet _bullet;

            internal int boneA, boneB;
            
            internal void Start(BulletInput input , BulletAct_LinkTarget def)
            {
                _bullet = input.bullet;
                // Bone names are hashed once at start, so the per-update lookups use integer keys.
                boneA = RoleBone.Hash(def.boneA);
                boneB = RoleBone.Hash(def.boneB);
                prevTime = input.now;
                passTime = 0;
                status = CompStatus.RUNING;
                // The target is captured once at start, so a later change of the input's current
                // target does not move the link end.
                _target = input.currentTarget;
                // The bullet is kept in _bullet so that Clean can remove this modifier from the
                // same bullet.
                _bullet.modifiers.Add(this);

            }
            
            protected override void Clean()
            {
                base.Clean();
                prevTime = 0;
                passTime = 0;
                if (_bullet != null)
                {
                    _bullet.modifiers.Remove(this); 
                }

                _bullet = null;

            }

            public void Modify(IBullet b, UnityEngine.GameObject go)
            {
                // Without a target captured at start, the link end is left unchanged.
                if (_target != null)
                {
                    var lighten = go.GetComponentInChildren<Lighten_Dll>();
                    // The Unity object check is false when no Lighten_Dll is found among the
                    // children.
                    if (lighten)
                    {
                        lighten.endPos = _target.boneCollection.GetSlot(boneB).position;
                    }
                }
            }
        }
    }
}
