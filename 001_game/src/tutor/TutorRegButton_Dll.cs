/*
 * A register whose focus is always its `target` field, whatever the argument. FocusArrow picks a
 * click or press trigger depending on which interface that target implements.
 */
using pure.ui;
using pure.refactor;
using UnityEngine.EventSystems;

namespace game.tutor
{
    public abstract class TutorRegButton_Dll: TutorRegister
    {
        public override TutorRegisterType registerType => TutorRegisterType.Button;

        [TypeLimite(typeof(UIBehaviour), new[] { typeof(IUIClickable), typeof(IUIPressable) })]
        public UIBehaviour target = null;

        public override UIBehaviour GetFocus(object arrow)
        {
            return target;
        }
    }
}
