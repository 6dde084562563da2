/*
 * Bullet-side input for the firefx tree. Time scaling is delegated to the bullet, and each target
 * added counts as a hit in the bullet's targetHit map.
 */
using game.ai.entity;
using pure.stateMachine;
using pure.utils.timeScale;

namespace game.ai.firefx
{
    public class BulletInput : FireFxInput
    {
        [ExportField] public BulletEmitBase emit;
        [ExportField] public IBullet bullet;
        [ExportField] public IBulletLauncher launcher;

        public override void AddTimeScale(TimeScaleData val)
        {
            bullet.AddTimeScale(val);
        }

        public override void PopTimeScale()
        {
            bullet.PopTimeScale();
        }

        public override TimeScale GetTimeScale()
        {
            return bullet.timeScale;
        }

        /// <summary>
        /// CopyTo fills the base fields, and the clone then shares the same emit, bullet and
        /// launcher references.
        /// </summary>
        public override FireFxInput Clone()
        {
            var bi = new BulletInput();
            CopyTo(bi);
            bi.emit = emit;
            bi.bullet = bullet;
            bi.launcher = launcher;
            return bi;
        }

        protected override void OnTargetAdd(IModelEntity m)
        {
            // A target's first hit stores 1. Later adds of the same target raise it to 2, then 3.
            var val = default(int);
            if (bullet.targetHit.TryGetValue(m.id, out val))
            {
                bullet.targetHit[m.id] = ++val;
                return;
            }

            bullet.targetHit.Add(m.id, 1);
        }
    }
}
