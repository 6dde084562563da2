/*
 * Exported settings shared by the bullet emitters: the wait before emitting, how long the node
 * lasts after it, the per-bullet delay, the time-scale type of each, and how many bullets an emit
 * creates.
 */
using pure.database.tree;
using pure.utils.timeScale;

namespace game.ai.firefx
{
    public abstract class BulletEmitBase : FirefxAction
    {
        [Export("发射后延时(秒)")] public float time;
        [Export("发射后延时类型")] public TimeScaleType timeScaleType;
        [Export("总持续时间(秒)")] public float duration;
        [Export("总持续时间类型")] public TimeScaleType durationScaleType;
        [Export("飞弹延时(秒)")] public float delay;
        [Export("飞弹延时类型")] public TimeScaleType delayScaleType;
        [Export("虚影或飞弹数量")] public int numParticle;
    }
}
