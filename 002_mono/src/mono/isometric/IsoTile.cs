/*
 * Edit-mode IsoTile_Dll subclass that is hidden from the Add Component menu and needs a
 * MeshRenderer and a MeshFilter.
 */
using game.mono.isometric;
using UnityEngine;

namespace mono.isometric
{
    [AddComponentMenu("")]
    [ExecuteInEditMode]
    [RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
    public class IsoTile : IsoTile_Dll
    {
    }
}
