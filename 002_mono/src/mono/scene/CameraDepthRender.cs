/*
 * Blits each rendered camera image through a material built from the Pure/Water/DepthSplit shader.
 */
using UnityEngine;

namespace mono.scene {

    [RequireComponent( typeof( Camera ) )]
    public class CameraDepthRender : MonoBehaviour {
        private Material _depth;

        protected void OnRenderImage( RenderTexture src, RenderTexture dest ) {
            // The material is created on the first rendered frame and reused for every later
            // frame.
            if ( !_depth ) {
                var shader = Shader.Find( "Pure/Water/DepthSplit" );
                _depth = new Material( shader );
            }
            Graphics.Blit( src, dest, _depth );
        }
    }
}
