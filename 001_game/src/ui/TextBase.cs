/*
 * Unity UI Text that exposes its own name and transform through IUIElement explicitly.
 */
using pure.ui;
using UnityEngine;
using UnityEngine.UI;

namespace game.ui
{
    public abstract class TextBase : Text, IUIElement
    {
        string IUIElement.name { get { return name; } }
        
        Transform IUIElement.transform { get { return transform; } }
    }
}
