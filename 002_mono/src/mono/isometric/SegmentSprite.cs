using game.mono.isometric;
using UnityEngine;

namespace mono.isometric
{
    /// <summary>
    /// 切图和图集动画序列数据源
    /// </summary>
    [CreateAssetMenu(menuName = "Create Split Map")]
    public class SegmentSprite : SegmentSprite_Dll
    {
        
    }
}
