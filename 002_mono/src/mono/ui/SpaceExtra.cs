/*
 * Concrete class inheriting everything from SpaceExtra_Dll, adding no members.
 */
using game.ui;
using UnityEngine;

namespace mono.ui
{
    public class SpaceExtra : SpaceExtra_Dll
    {
    }
}
