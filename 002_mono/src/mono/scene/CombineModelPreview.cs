/*
 * Sealed subclass of CombineModelPreview_Dll marked ExecuteInEditMode, so its inherited callbacks
 * also run in the editor.
 */
using System;
using game.mono;
using game.mono.mono;
using game.physic;
using Object = UnityEngine.Object;

using UnityEngine;

using Vector3 = UnityEngine.Vector3;
using Input = UnityEngine.Input;
using Camera = UnityEngine.Camera;

namespace mono.scene {
    [ExecuteInEditMode]
    public sealed class CombineModelPreview :
        CombineModelPreview_Dll
    {
    }
}
