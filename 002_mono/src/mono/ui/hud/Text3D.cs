/*
 * Subclass of pure.ui.Text3D_Dll that also runs in edit mode.
 */
namespace mono.ui.hud
{
    using pure.ui;
    using UnityEngine;
    using UnityEngine.UI;

    [ExecuteInEditMode]
    public class Text3D : pure.ui.Text3D_Dll
    {
    }
}
