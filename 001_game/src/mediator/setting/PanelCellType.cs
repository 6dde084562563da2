/*
 * String keys prefixed with "panel:" for panel settings, covering root, cell, module, the child
 * kinds, screen tweening, animation only, auto close, duration, open-to-object, Lua and culling;
 * they are exported to Lua.
 */
using pure.lua;
using XLua;

namespace game.mediator.setting {

    /// <summary>
    /// Being const, these values are compiled into each C# caller, so changing one requires
    /// rebuilding those callers; Lua reads the current value through the generated binding.
    /// </summary>
    [LuaCallCSharp, LuaNameSpace]
    public static class PanelCellType {

        public const string ROOT = "panel:root";

        public const string PANEL = "panel:cell";

        public const string MODULE = "panel:module";

        public const string CHILD_NORMAL = "panel:child_normal";
		
		public const string CHILD_MANUAL = "panel:child_manual";

        public const string CHILD_SELECT = "panel:child_select";

        public const string CHILD_STACK = "panel:child_stack";

        public const string TWEEN_SCREEN = "panel:tween_screen";

        public const string ANIMATION_ONLY= "panel:animation_only";

        public const string AUTO_CLOSE = "panel:auto_close";

        public const string DURATION = "panel:duration";

        public const string OPEN_TO_OBJECT = "panel:open_to_object";

        public const string LUA = "panel:lua";

        public const string CULLING = "panel:cull";

    }
}
