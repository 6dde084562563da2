/*
 * Weighted audio entry; AnimStateAudioGroup_Dll adds up the possible weights in order when it
 * picks one.
 */
using System;
using pure.assetdb;
using pure.refactor;
using UnityEngine;

namespace game.mono.animator {
    [Serializable]
    public class AudioRefUnit {
        [AssetPtr(typeof(AudioClip), "声音文件引用")]
        public AssetPtr asset    = new AssetPtr();
        public float    possible = 1f;
    }
}
