/*
 * Binds the tree asset base to PersonalityRoot trees, adding no members.
 */
using game.ai.personality;

namespace game.mono.ai
{
    public abstract class PersonalityAsset_Dll : TreeAsset_Dll<PersonalityRoot>
    {
    }
}
