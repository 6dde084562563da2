/*
 * Binds TreeData_Dll to PersonalityRoot trees, adding no members of its own.
 */
using game.ai.personality;

namespace game.mono.ai
{
    public abstract class PersonalityData_Dll : TreeData_Dll<PersonalityRoot>
    {
    }
}
