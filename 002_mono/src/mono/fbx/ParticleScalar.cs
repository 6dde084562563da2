using pure.scene.asset;
using UnityEngine;

namespace mono.fbx
{
    /// <summary>
    /// Particle的缩放器
    /// 1.解决特效fbx的时候scale为0问题
    /// 2.解决设计者想修改private field的问题,例如限制最大粒子比
    /// 3.缩放模型时将所有特效缩放
    /// </summary>
    public sealed class ParticleScalar : ParticleScalar_Dll
    {
        
    }
}
