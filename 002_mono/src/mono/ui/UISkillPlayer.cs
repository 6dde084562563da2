/*
 * Sealed concrete class inheriting all its behaviour from UISkillPlayer_Dll, adding nothing.
 */
using game.ui;
using UnityEngine;

namespace mono.ui
{
    public sealed class UISkillPlayer : UISkillPlayer_Dll
    {
    }
}
