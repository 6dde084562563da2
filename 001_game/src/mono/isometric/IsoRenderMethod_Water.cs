/*
 * A component whose Render method, called by IsoRenderQueue_Dll before each render, has an empty
 * body and draws nothing.
 */
namespace game.mono.isometric {
    using cam;
    using scene;
    using pure.utils;
    using pure.utils.material;
    using pure.utils.mathTools;
    using pure.utils.mesh;
    using pure.utils.task;
    using mono;
    using UnityEngine;
    using UnityEngine.Rendering;

    class IsoRenderMethod_Water : MonoBehaviour {
        internal void Render(Camera cam) { }
    }
}
