/*
 * Sealed concrete class inheriting all its behaviour from UIScene3D_Dll, adding nothing.
 */
using game.ui;
using UnityEngine;

namespace mono.ui
{
    public sealed class UIScene : UIScene3D_Dll
    {
    }
}
