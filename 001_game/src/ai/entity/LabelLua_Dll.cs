using UnityEngine;

namespace game.ai.entity;

/// <summary>
/// 通过DLL提供的Lua文件创建
/// </summary>
public abstract class LabelLua_Dll : MonoBehaviour, ILabelDecoSource
{
    /// <summary>
    /// 这个lua实例
    /// </summary>
    public string luaFile;

    /// <summary>
    /// 挂载点
    /// </summary>
    public string bone;
    
    /// <summary>
    /// 强制渲染
    /// </summary>
    public bool force;
    
    ILabelDeco ILabelDecoSource.GetDeco()
    {
        // Each call builds a new decorator with its own Lua instance, which is disposed when its
        // label exits.
        return new LabelDeco_Lua(luaFile) { bone = bone, force = force };
    }
}
