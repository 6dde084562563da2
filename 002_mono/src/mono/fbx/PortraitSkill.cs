/*
 * Sealed subclass of PortraitSkill_Dll that adds no members of its own.
 */
using game.ui;
using pure.stateMachine;
using UnityEngine;

namespace mono.fbx
{
    public sealed class PortraitSkill : PortraitSkill_Dll
    {
    }
}
