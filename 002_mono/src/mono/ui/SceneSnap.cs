/*
 * Sealed concrete class over SceneSnap_Dll, adding no members of its own.
 */
using game.ui;
using pure.ui;

namespace mono.ui
{
    public sealed class SceneSnap : SceneSnap_Dll
    {
    }
}
