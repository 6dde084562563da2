/*
 * State behaviour that raises the animator's shared Block integer while its state plays and lowers
 * it once, either when progress passes exitTime or when the state exits. The _blocked flag lets
 * each instance add at most one to the counter, and the lowered value is held at zero or above.
 */
using pure.assetdb;
using UnityEngine;
using pure.refactor;
using pure.utils.animation;
using pure.utils.debug;

namespace game.mono.animator {
    public abstract class AnimStateBlock_Dll : StateMachineBehaviour {
        [Range(-1f, 1f)]
        public float exitTime = 0.95f;
        public bool fixDuration;
    
        bool _blocked;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            if (!_blocked) {
                var val = animator.GetInteger(AnimatorType.Block)+1;
                animator.SetInteger(AnimatorType.Block, val );
            }
            _blocked = true;
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            if (this.exitTime >= 0) {
                // With fixDuration, elapsed seconds are compared instead: a 2 s clip at
                // normalizedTime 0.5 gives 1.0 and passes 0.95, while the plain value 0.5 does
                // not. A negative exitTime turns the early release off.
                var duration = fixDuration ? stateInfo.length * stateInfo.normalizedTime : stateInfo.normalizedTime;
                if ( duration > exitTime ) {
                    reduct_block(animator);
                }
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            reduct_block(animator);
        }

        void reduct_block(Animator animator) {
            if (_blocked) {
                var val = animator.GetInteger(AnimatorType.Block)-1;
                if (val<0) {
                    val = 0;
                }
                animator.SetInteger(AnimatorType.Block, val );
                _blocked = false;
            }
        }
    }
}
