using UnityEngine;
namespace game.cam
{
    /// <summary>
    /// 相机修正器
    /// </summary>
    public interface ICameraViewportModifier
    {
        /// <summary>  
        /// 平移偏差计算
        /// </summary> 
        Vector2 offset { get; } 
    } 
}
