using game.mono.avatar;

namespace mono.fbx
{
    /// <summary>
    /// 为了系统简单,只支持一个动画数据源
    /// </summary>
    public sealed class BoneSyncer : BoneSyncer_Dll
    {
    }
}
