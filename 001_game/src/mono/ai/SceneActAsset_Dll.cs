/*
 * Binds the tree asset base to SceneActRoot trees, adding no members.
 */
using game.ai.scenetree;
using pure.refactor;

namespace game.mono.ai
{
    public abstract class SceneActAsset_Dll : TreeAsset_Dll<SceneActRoot>
    {
    }
}
