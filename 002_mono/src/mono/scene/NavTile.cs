/*
 * Sealed subclass of NavTile_Dll adding no members; behaviour is inherited.
 */
using System;
using game.manager;
using game.physic;
using UnityEngine;

namespace mono.scene {
    public sealed class NavTile : NavTile_Dll {
    }
}
