/*
 * ModelEntity exposed to Lua, constructible only within its assembly.
 */
namespace game.ai.entity;

using pure.stateMachine.core;
using mono.data;
using UnityEngine;
using XLua;

/// <summary>
/// 绑定LUA的ModelEntity
/// </summary>
[LuaCallCSharp]
public class LuaEntity : ModelEntity
{
    internal LuaEntity()
    {
    }
}
