/*
 * Sealed edit-mode component adding nothing to pure.ui.LangOversizeImage_Dll.
 */
using UnityEngine;
using UnityEngine.UI;
using pure.ui;

namespace mono.ui.elements
{
    [ExecuteInEditMode]
    public sealed class LangOversizeImage : pure.ui.LangOversizeImage_Dll
    {
    }
}
