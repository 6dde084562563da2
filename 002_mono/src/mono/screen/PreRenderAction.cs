/*
 * PreRenderAction_Dll subclass that requires a Camera on the same GameObject.
 */
using game.mono.screen;
using UnityEngine;
using UnityEngine.Rendering;

namespace mono.screen {
    [RequireComponent( typeof( Camera ) )]
    public class PreRenderAction :
        PreRenderAction_Dll {
    }
}
