/*
 * Sealed subclass of pure.ui.UITween_Dll, exposed to Lua through XLua's LuaCallCSharp, requiring a
 * RectTransform.
 */
using XLua;

namespace mono.ui.utils
{
    using pure.ui;
    using UnityEngine;

    [LuaCallCSharp]
    [RequireComponent(typeof(RectTransform))]
    public sealed class UITween : pure.ui.UITween_Dll
    {
    }
}
