/*
 * Base for UI panels: exposes the object's name and transform through IUIElement and keeps a
 * serialized list of components.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace pure.ui
{
    // UI面板, 必须继承
    public abstract class PPanel_Dll : UIBehaviour,IUIElement
    {
        #region multiLang
        public Component[] multiLangList = new Component[0];
        #endregion

        string IUIElement.name => name;

        Transform IUIElement.transform => transform;
    }
}
