/*
 * State behaviour that plays one audio asset on state entry with chance possible and a random
 * delay between delay.x and delay.y, and stops it on state exit.
 */
using System;
using pure.assetdb;
using pure.refactor;
using UnityEngine;
using pure.utils.mathTools;
using UnityEngine.Playables;

namespace game.mono.animator {
    public abstract class AnimStateAudio_Dll : StateMachineBehaviour {
        [AssetPtr(typeof(AudioClip), "声音文件引用")]
        public AssetPtr audioRef = new AssetPtr();

        public string sourceName;

        public Vector2  delay;

        public float possible = 1f;

        [EnumFlag("播放模式(掩码)")] 
        public PlayMaskMode mask;

        AnimAudioPlayer _player;
    
        public override void OnStateEnter(Animator a, AnimatorStateInfo info, int layer) {
            // A new player starts only when there is none, its asset differs from audioRef, or it
            // has finished, and otherwise the current one keeps playing. A possible of 0 never
            // plays.
            if (_player == null || (_player.asset != audioRef || _player.isDone)) {
                _player?.Exit();
                _player = null;
                if (UnityEngine.Random.value < possible) {
                    _player = new AnimAudioPlayer(a, sourceName, audioRef, mask, Mathf.Lerp(this.delay.x, this.delay.y, UnityEngine.Random.value));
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
