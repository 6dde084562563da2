/*
 * State behaviour that, on each state entry, passes a clip entry built from its serialized fields
 * to AnimatorManager.Add, but only when the animator's controller is an
 * AnimatorOverrideController.
 */
using System.Collections.Generic;
using pure.assetdb;
using pure.refactor;
using UnityEngine;
using game.asset;

namespace game.mono.animator {
    public abstract class AnimStateLoadClip_Dll : StateMachineBehaviour {
        [AssetPtr(typeof(AnimationClip))]
        public AssetPtr asset = new AssetPtr();

        public string clipName;
        public int animKey;
        public AssetPtr[] follows;

        Info _info;
    
        class Info : IAnimClipInfo {
            internal string clipName;
            internal int    animKey;
            internal string @file;
            internal AssetPtr[] follows;

            string IAnimClipInfo.GetClipName() => clipName;

            string IAnimClipInfo.GetFile() => @file;

            int IAnimClipInfo.GetAnimKey() => animKey;

            IList<AssetPtr> IAnimClipInfo.GetFollows() => follows;
        }
    
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            var clip = animator.runtimeAnimatorController;
            // The as-cast gives null for other controller types, and Unity's object test treats
            // null as false.
            if (clip as AnimatorOverrideController) {
                // Built on the first entry and reused afterwards, so later changes to the
                // serialized fields are not picked up.
                if (_info == null) {
                    _info = new Info {
                        clipName = clipName,
                        animKey = animKey,
                        file = asset.file,
                        follows = follows
                    };
                }
                
                AnimatorManager.Add(animator, _info);
            }
        }
    }
}
