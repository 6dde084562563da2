/*
 * Sealed edit-mode component, menu entry UI/MovieClip, adding nothing to pure.ui.PMovieClip_Dll.
 */
using UnityEngine;
using UnityEngine.UI;
using pure.ui; using UnityEngine.EventSystems;


using game.ui;

namespace mono.ui.elements
{
    [ExecuteInEditMode]
    [AddComponentMenu("UI/MovieClip", 34)]
    public sealed class MovieClip : pure.ui.PMovieClip_Dll
    {
    }
}
