/*
 * Sealed component that adds no members to game.ui.ScrollImage_Dll.
 */
using UnityEngine;
using game.ui;
using game;
namespace mono.ui.elements
{
    public sealed class ScrollImage : game.ui.ScrollImage_Dll
    {
    }
}
