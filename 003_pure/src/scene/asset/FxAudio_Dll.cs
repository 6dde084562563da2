/*
 * Plays the assigned clip after a delay and stops it on disable only if Play started it; the delay
 * in seconds is converted to samples at 44100 Hz, so 0.5 gives 22050.
 */
using UnityEngine;

namespace pure.scene.asset {
    public abstract class FxAudio_Dll : MonoBehaviour {
        public AudioSource audioSource;
        public float delay;

        private bool _playing;
        
        public void Play() {
            if (audioSource && audioSource.clip) {
                var d = (delay * 44100);
                audioSource.Play((ulong)d);
                _playing = true;
            }
        } 

        protected void OnDisable() {
            if (_playing && audioSource) {
                audioSource.Stop();
            }

            _playing = false;
        }
    }
}
