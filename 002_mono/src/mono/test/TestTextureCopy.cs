/*
 * Draws an IMGUI button at the top left. Clicking it creates, once, a 64x64 ARGB32 texture that
 * copies the source's filter mode and anisotropy. Once that texture exists, it is drawn below the
 * button.
 */
using UnityEngine;

namespace mono.test {
    public class TestTextureCopy : MonoBehaviour {
        public Texture2D texture;

        private Texture2D _texture;

        protected void OnGUI() {
            if ( GUI.Button( new Rect( 0, 0, 100, 30 ), "click" ) ) {
                copy();
            }

            if ( _texture ) {
                GUI.DrawTexture( new Rect( 0, 30, 256, 256 ), _texture, ScaleMode.ScaleToFit );
            }

        }

        void copy() {
            // Only the first click allocates, and later clicks leave the existing texture
            // unchanged.
            if ( ! _texture ) {
                _texture = new Texture2D( 64, 64, TextureFormat.ARGB32, false );
                // Requires the source texture to be assigned, or reading its filterMode throws.
                _texture.filterMode = texture.filterMode;
                _texture.anisoLevel = texture.anisoLevel;
            }
        }

    }
}
