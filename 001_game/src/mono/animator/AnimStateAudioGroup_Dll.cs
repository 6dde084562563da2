/*
 * State behaviour that plays one clip, picked at random from a weighted list, through
 * AnimAudioPlayer when its animator state is entered, after a delay drawn between delay.x and
 * delay.y. A player that is still running keeps playing when the state is entered again, and
 * leaving the state stops and drops it.
 */
using System;
using pure.assetdb;
using pure.refactor;
using UnityEngine;
using pure.utils.mathTools;
using UnityEngine.Playables;

namespace game.mono.animator {
    public abstract class AnimStateAudioGroup_Dll : StateMachineBehaviour {
        public string sourceName;

        public AudioRefUnit[] audioRef;
    
        public Vector2  delay;

        [EnumFlag("播放模式(掩码)")] 
        public PlayMaskMode mask;

        AnimAudioPlayer _player;

        /// <summary>
        /// Picks by cumulative weight against a random value in 0..1: with weights 0.3 and 0.5, a
        /// value of 0.6 picks the second entry, while 0.9 is above the 0.8 total and returns null,
        /// so no sound plays.
        /// </summary>
        private AssetPtr select_asset() {
            var val      = UnityEngine.Random.value;
            var possible = 0f;
            for (int i = 0; i < audioRef.Length; i++) {
                possible += audioRef[i].possible;
                if (val < possible) {
                    return audioRef[i].asset;
                }
            }
            return null;
        }
    
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            if (_player != null) {
                if (!_player.isDone) {
                    return;
                }
                _player.Exit();
            }

            if (_player == null || _player.isDone) {
                _player?.Exit();
                _player = null;
                var asset = select_asset();
                if (asset!=null) {
                    _player = new AnimAudioPlayer(animator, sourceName, asset, mask, Mathf.Lerp(this.delay.x, this.delay.y, UnityEngine.Random.value));
                    _player.Enter();
                }
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            if (_player != null) {
                _player.Exit();
                _player = null;
            }
        }
    }
}
