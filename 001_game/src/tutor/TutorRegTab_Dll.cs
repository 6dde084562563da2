/*
 * A register that turns the argument into a tab index and returns that tab's UI from the
 * navigator.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace game.tutor
{
    [RequireComponent(typeof(game.ui.UITabNavigagor_Dll))]
    public abstract class TutorRegTab_Dll: TutorRegister
    {
        public override TutorRegisterType registerType => TutorRegisterType.Tab;

        public game.ui.UITabNavigagor_Dll target = null;

        public override UIBehaviour GetFocus(object arg)
        {
            int i = 0;
            try
            {
                // Example: "2" gives 2. A value that cannot be converted is logged and index 0 is
                // used.
                i = System.Convert.ToInt32(arg);
            }
            catch (System.Exception exc)
            {
                Debug.LogError($"transform {arg}, {arg.GetType()} \r\n{exc}");
            }

            if (!target) return null;
            return target.GetUI(i);
        }
    }
}
