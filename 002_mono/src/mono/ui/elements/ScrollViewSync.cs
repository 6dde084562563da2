/*
 * Sealed component that adds no members to game.ui.ScrollViewSync_Dll.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using game;
using game.ui;
namespace mono.ui.elements
{
    public sealed class ScrollViewSync : game.ui.ScrollViewSync_Dll
    {
    }
}
