/*
 * Declares the small option sets that configure a bullet: angle spread, which ends of its path to
 * compute, chaining style, how its destination is reset, its direction, facing and starting
 * position, ring layout and spacing. All but BulletCalcMode are plain enums numbered from 0, so an
 * unset field takes the first member, such as OneByOne, LauncherDir or Constant.
 */
using System.ComponentModel;

namespace game.ai.firefx {
    public enum BulletAngleMode {
        [Description("均匀分布")]
        OneByOne,

        [Description("随机")]
        Random,
    }
    /// <summary>
    /// As flags, CalcStart | CalcEnd is 3, meaning both ends; 0 names no member.
    /// </summary>
    [System.Flags]
    public enum BulletCalcMode {
        [Description("起始位置")]
        CalcStart = 1,

        [Description("终点位置")]
        CalcEnd = 2,
    }

    public enum BulletChainMode {
        Tile,
        Scale,
    }

    /// <summary>
    /// The first two members match FxLookMode's by name and value (TargetPos 0, Current 1), but the
    /// third differs, so a numeric cast between the two types turns BulletOrient into Host.
    /// </summary>
    public enum BulletDestinyResetMethod {
        [Description("预设攻击坐标")] TargetPos,
        [Description("当前目标")] Current,
        [Description("子弹当前方向")] BulletOrient,
    }
    public enum BulletDirMode {
        [Description("发射器方向")]
        LauncherDir,

        [Description("起点->终点")]
        HostToTarget, 

        [Description("终点->起点")]
        TargetToHost
    }
    public enum BulletFlyDirection {
        [Description("前向")]
        Forward,

        /// <summary>
        /// 反向
        /// </summary>
        [Description("反向")]
        Backward, 
    }

    public enum BulletLookAtHost {
        [Description("发射人")]
        Host,

        /// <summary>
        /// 子弹
        /// </summary>
        [Description("子弹")]
        Bullet, 
    }
    public enum BulletPositionMode {
        
        [Description("发射者坐标")]
        Host,

        [Description("目的地坐标")]
        Target,

        [Description("击中目标位置")]
        HitTarget,

        [Description("当前目标(仅Npc有效)")]
        CurrentTarget
    }

    public enum BulletRingAngleMode {
        [Description("随机")]
        Random,

        [Description("顺时针")]
        ClockWise,

        [Description("逆时针")]
        CountClockWise,
    }

    public enum BulletRingRadiusMode {
        [Description("随机")]
        Random,

        [Description("由内至外")]
        InOut,

        [Description("由外至内")]
        OutIn,
    }

    
    public enum BulletSpaceMode {
        [Description("输入距离")]
        Constant,

        [Description("按数量分割")]
        Divide
    }
}
