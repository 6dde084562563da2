/*
 * Concrete asset type over CameraData_Dll, creatable from the Create menu.
 */
using game.cam;
using UnityEngine;

namespace mono.persp {
    [CreateAssetMenu(menuName = "Create 3D Camera Settings Data")]
    public sealed class CameraData : CameraData_Dll {
    }
}
