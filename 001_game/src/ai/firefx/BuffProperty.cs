/*
 * Names numeric bullet and hit modifiers that a buff can supply, such as bounce count and range,
 * push distance and weight cuts, plus a flag set saying where a value comes from.
 */
using System.ComponentModel;

namespace game.ai.firefx {

    /// <summary>
    /// Values are implicit, from 0 for ExploseRange up to 10 for CutWeightTo, so inserting a member
    /// mid-list shifts every later number.
    /// </summary>
    public enum BuffProperty {

        [Description("爆炸范围")]
        ExploseRange,

        [Description("动作时长")]
        AnimationDuration,


        /// <summary>弹射子弹数量</summary>
        [Description("子弹弹射次数")]
        BulletBounceCount,

        /// <summary>子弹弹射范围</summary>
        [Description("子弹弹射范围")]
        BulletBounceRange,

        /// <summary>推开推力加成</summary>
        [Description("增加额外推力")]
        HitPower,

        /// <summary>推开距离加成(以百分比增加)</summary>
        [Description("推开距离加成(百分比)")]
        PushDistanceMul,


        [Description("消除子弹值")]
        BulletElimiator,

        /// <summary>可以被子弹击中的次数</summary>
        [Description("增加最大击中目标数量")]
        MaxHitTarget,

        /// <summary>可以被子弹移动加成</summary>
        [Description("移动距离加成")]
        MoveDistanceAdd,

        [Description("减少重量")]
        CutWeight,
        
        [Description("减少重量至")]
        CutWeightTo,
    }

    /// <summary>
    /// As flags, Self | Buff is 3, meaning both sources; 0 names no member.
    /// </summary>
    [System.Flags]
    public enum BuffPropertySource {
        [Description("输入的值")]
        Self = 1,

        [Description("Buff值")]
        Buff = 2,
    }


}
