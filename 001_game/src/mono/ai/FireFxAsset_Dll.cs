/*
 * Binds the tree asset base to FireFxRoot trees, adding no members.
 */
using game.ai.firefx;
using pure.refactor;

namespace game.mono.ai
{
    public abstract class FireFxAsset_Dll : TreeAsset_Dll<FireFxRoot>
    {
    }
}
