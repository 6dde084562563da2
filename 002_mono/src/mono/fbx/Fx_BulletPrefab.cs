using pure.scene.asset;

namespace mono.fbx
{
    ///tag::prefab
    /// <summary>
    /// 特效根对象模板
    /// 子弹样式统一的 Prefab 统一挂载。
    /// 作用：1.表明数据结构。
    /// 2.xLua 重定向类型依赖
    /// </summary>
    public sealed class Fx_BulletPrefab : FxBulletPrefab_Dll
    {
    }
}
