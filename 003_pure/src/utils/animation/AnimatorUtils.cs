/*
 * Helpers for driving Unity Animators that tolerate null or inactive targets: setting parameters,
 * playing states, changing speed, and reaching an animator under a named FbxBone_Dll child.
 * Parameter writes go through push_name_value. That method requires a runtime controller and a
 * matching parameter, then converts the float to the requested type and skips Int and Bool writes
 * that would not change the value. Parameter writes and PlayAnimator do nothing for inactive or
 * disabled animators. The Aux methods first find the animator under a bone by name and then reuse
 * the plain helpers.
 */
using System;
using UnityEngine;
using pure.scene.asset;

namespace pure.utils.animation {
    public static class AnimatorUtils {

        public static void SetParameter(Animator animator, string name, AnimatorControllerParameterType type, float value) {
            SetParameter(animator, Animator.StringToHash(name), type, value);
        }

        public static void SetParameter(Animator animator, int hash, AnimatorControllerParameterType type, float value) {
            // A zero hash is rejected before any lookup.
            if (animator && animator.isActiveAndEnabled && hash!=0) {
                push_name_value(animator, type, hash, value);
            }
        }

        /// <summary>
        /// The parameter type is taken from the controller itself. A null animator is handled
        /// because try_get_parameter tests it first.
        /// </summary>
        public static void SetParameter(Animator animator, int nameHash, float value) {
            AnimatorControllerParameter p;
            if (animator.try_get_parameter(nameHash, out p)) {
                push_name_value(animator, p.type, nameHash, value);
            }
        }

        private static void push_name_value(Animator animator, AnimatorControllerParameterType type, int hash, float value) {
            if (!animator.runtimeAnimatorController) {
                Debug.LogError(animator.name + " has not runtime contoller", animator);
                return;
            }
            // Writes go only to parameters the controller declares; an unknown hash returns
            // quietly.
            AnimatorControllerParameter p;
            if (!animator.try_get_parameter(hash, out p)) {
                return;
            }

            switch (type) {
                case AnimatorControllerParameterType.Float:
                    animator.SetFloat(hash, value);
                    break;
                case AnimatorControllerParameterType.Int:
                    // The cast truncates toward zero, so 2.9 becomes 2 and -1.5 becomes -1.
                    var rval = (int) value;
                    if (rval != animator.GetInteger(hash)) {
                        animator.SetInteger(hash, rval);
                    }
                    break;
                case AnimatorControllerParameterType.Bool:
                    // Only exactly 1 counts as true, so 0.5 or 2 gives false.
                    var boolVal = value.Equals(1f);
                    if (boolVal != animator.GetBool(hash)) {
                        animator.SetBool(hash, boolVal);
                    }
                    break;
                case AnimatorControllerParameterType.Trigger:
                    // A trigger ignores the value entirely.
                    animator.SetTrigger(hash);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        /// <summary>
        /// Linear scan by name hash over the animator's parameters; p is null whenever false is
        /// returned.
        /// </summary>
        private static bool try_get_parameter(this Animator a, int hash, out AnimatorControllerParameter p) {
            p = null;
            if (!a || !a.isActiveAndEnabled) {
                return false;
            }
            var parameters = a.parameters;
            var length     = parameters.Length;
            for (int i = 0; i < length; i++) {
                var item = parameters[i];
                if (item.nameHash==hash) {
                    p = item;
                    return true;
                }
            }
            return false;
        }

        public static void PlayAnimator(Animator animator, string stateName) {
            // Only layer 0 is checked, so a state that exists only on another layer is not played.
            if (animator && animator.isActiveAndEnabled && animator.HasState(0, Animator.StringToHash(stateName))) {
                animator.Play(stateName);
            }
        }

        public static void SetSpeed(Transform transform, float speed) {
            SetSpeed(transform, speed, true);
        }

        /// <summary>
        /// The recursive form sets every Animator found on the transform and its children. The
        /// other form sets only the first one found.
        /// </summary>
        public static void SetSpeed(Transform transform, float speed, bool recruisive) {
            if (recruisive) {
                var animators = transform.GetComponentsInChildren<Animator>();
                var length    = animators.Length;
                for (int i = 0; i < length; i++) {
                    animators[i].speed = speed;
                }
            } else {
                var animator = transform.GetComponentInChildren<Animator>();
                if (animator) {
                    animator.speed = speed;
                }
            }
        }

        public static void SetSpeed(Animator animator, float speed) {
            if (animator) {
                animator.speed = speed;
            }
        }

        public static void PlayAuxAnimator(GameObject o, string bone, string stateName) {
            Animator animator;
            if (try_get_animator(o, bone, out animator)) {
                PlayAnimator(animator, stateName);
            }
        }

        public static void SetAuxParameter(GameObject o, string bone, string param, AnimatorControllerParameterType type, float val) {
            Animator animator;
            if (try_get_animator(o, bone, out animator)) {
                SetParameter(animator, param, type, val);
            }

        }

        public static void RewindAux(GameObject o, string bone) {
            Animator animator;
            if (try_get_animator(o, bone, out animator)) {
                animator.Rebind();
            }
        }

        private static bool try_get_animator(GameObject o, string bone, out Animator animator) {
            animator = null;
            return o && try_get_animator(o.transform, bone, out animator);
        }

        private static bool try_get_animator(Transform o, string bone, out Animator animator) {
            animator = null;
            if (!o) {
                return false;
            }

            // The first FbxBone_Dll whose name matches wins. If it has no Animator beneath it, the
            // result is false without trying later bones.
            var childBones = o.GetComponentsInChildren<FbxBone_Dll>();
            var length = childBones.Length;
            for (int i = 0; i < length; i++) {
                var item = childBones[i];
                if (item.name==bone) {
                    animator = item.GetComponentInChildren<Animator>();
                    // The Animator converts to bool, which is false when none was found.
                    return animator;
                }
            }

            return false;
        }

    }
}
