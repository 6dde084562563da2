/*
 * Sealed edit-mode component with no members beyond pure.ui.LangImage_Dll.
 */
using UnityEngine;

using game.ui;


using UnityEngine.UI;
using pure.ui;

namespace mono.ui.elements
{
    [ExecuteInEditMode]
    public sealed class LangImage : pure.ui.LangImage_Dll
    {
    }
}
