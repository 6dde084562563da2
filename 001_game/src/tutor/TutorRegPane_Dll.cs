/*
 * A register that passes the arrow's argument to a Lua function to get an item index. It then
 * returns that item's interactive object from the IDataPane target.
 */
using XLua;
using pure.lua;
using pure.ui;
using game.ui;
using pure.refactor;
using pure.utils.debug;
using UnityEngine;

namespace game.tutor
{
    [RequireComponent(typeof(IDataPane))]
    public abstract class TutorRegPane_Dll : TutorRegister
    {
        [TypeLimite(typeof(UICore), new[] { typeof(IDataPane) })]
        public Component target = null;

        public LuaScript script = null;

        public override TutorRegisterType registerType => TutorRegisterType.Pane;

        public override UnityEngine.EventSystems.UIBehaviour GetFocus(object arg)
        {
            // Returns null after logging an error when the script or its function is not set,
            // which leaves the arrow hidden.
            if (script == null)
            {
                GlobalLogger.Error($"{this} setting lost");
                return null;
            }
            
            if (!script.TryGet(out var lua, out var func))
            {
                GlobalLogger.Error($"function: {script.lua}.{script.funcName} {this} setting lost");
                return null;
            }

            var i = func.Func<LuaTable, object, int>(lua, arg);
            var item = (target as IDataPane).GetItemAt(i);
            // A missing item gives a null focus, which FocusArrow treats as hidden.
            return item?.GetInteractiveObject();
        }
    }
}
