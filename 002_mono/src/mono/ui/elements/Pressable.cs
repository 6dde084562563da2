/*
 * Sealed component under UI/Pressable, marked for XLua to call from Lua, extending
 * pure.ui.PPressable_Dll unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using pure.ui;
using UnityEngine.EventSystems;

using XLua;

namespace mono.ui.elements
{
    [AddComponentMenu("UI/Pressable", 36)]
    [LuaCallCSharpAttribute]
    public sealed class Pressable : pure.ui.PPressable_Dll
    {
    }
}
