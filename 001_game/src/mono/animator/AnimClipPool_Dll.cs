/*
 * Lookup table of animation clip entries keyed by animKey, stored as a ScriptableObject asset.
 * TryGet builds a dictionary from the serialized clips array on its first call and answers later
 * lookups from that cached dictionary, so edits to clips after the first lookup are not seen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using pure.refactor;
using pure.assetdb;
using game.asset;


namespace game.mono.animator {
    public abstract class AnimClipPool_Dll : ScriptableObject {
        [System.Serializable]
        public class Clip : IAnimClipInfo {
            public string    name;
            public int       animKey;
            public AssetPtr  asset;
            public AssetPtr[] follows;
            string IAnimClipInfo.GetClipName() => name;
            int IAnimClipInfo.GetAnimKey() => animKey;
            string IAnimClipInfo.GetFile() => asset.file;
            IList<AssetPtr> IAnimClipInfo.GetFollows() => follows;
        }

        public Clip[] clips = new Clip[0];
    
        Dictionary<int, Clip> _pool;

        /// <summary>
        /// Runs only while _pool is null, and Dictionary.Add throws if two clips share an animKey.
        /// </summary>
        void build() {
            if (_pool == null) {
                _pool = new Dictionary<int, Clip>(clips.Length);
                for (int i = 0; i < clips.Length; ++i) {
                    _pool.Add(clips[i].animKey, clips[i]);
                }
            }
        }
        public bool TryGet(int key, out IAnimClipInfo state) {
            build();
            if (_pool.TryGetValue(key, out var clip)) {
                state = clip;
                return true;
            }
            state = null;
            return false;
        }
    }
}
