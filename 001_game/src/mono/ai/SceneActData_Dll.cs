/*
 * Binds TreeData_Dll to SceneActRoot trees, adding no members of its own.
 */
using game.ai.scenetree;

namespace game.mono.ai
{
    public abstract class SceneActData_Dll : TreeData_Dll<SceneActRoot>
    {
    }
}
