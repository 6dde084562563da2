/*
 * While enabled, listens to an EventAreaInvoke and, on each enter or exit, writes enterValue or
 * exitValue into the target Animator parameter animName, converted to the chosen parameter type.
 */
using UnityEngine;
using game.mono.area;
using game.physic;

namespace mono.scene {
    public class AreaAnimatorTrigger : MonoBehaviour {
        public EventAreaInvoke invoker;
        public Animator target;
        
        public string animName;
        public AnimatorControllerParameterType type;

        public float enterValue;
        public float exitValue;

        protected void OnEnable() {
            if ( ! invoker ) {
                return;
            }
            // Paired with RemoveListener in OnDisable, so a disabled component receives no events.
            invoker.AddListener( on_event );
        }

        protected void OnDisable() {
            if ( ! invoker ) {
                return;
            }
            invoker.RemoveListener( on_event );
        }

        /// <summary>
        /// The entity argument is not read; only the enter or exit flag matters.
        /// </summary>
        void on_event( IMovable entity, bool isenter ) {
            if ( ! target ) {
                return;
            }

            var value = isenter ? enterValue : exitValue;
            
            if ( type == AnimatorControllerParameterType.Int ) {
                target.SetInteger( animName, (int)value );
            } else if ( type == AnimatorControllerParameterType.Bool ) {
                // The value is truncated first, so 0.7 becomes 0 and sets false, while 1.2 sets
                // true.
                target.SetBool( animName, (int)value != 0 );
            } else if ( type == AnimatorControllerParameterType.Float ) {
                target.SetFloat( animName, value );
            } else if ( type == AnimatorControllerParameterType.Trigger ) {
                // A trigger ignores the value and fires on both enter and exit.
                target.SetTrigger( animName );
            }

        }


    }
}
