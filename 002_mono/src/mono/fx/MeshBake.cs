using game.mono.fx;

namespace mono.fx
{
    /// <summary>
    /// 用于合批的过度mono
    /// </summary>
    public sealed class MeshBake : MeshBake_Dll
    {
        
    }
}
