/*
 * Runs a list of FlexBone objects from one component, passing Unity's lifecycle and update
 * callbacks to each bone in array order. Before Start, OnEnable, OnValidate and gizmo drawing, it
 * sets each bone's skeleton reference to this component; the per-frame callbacks do not set it.
 * Bone Start runs only once, guarded by _inited, even if Start is called again.
 */
using UnityEngine;

namespace pure.scene.dnbone {
    public abstract class FlexSkeleton_Dll : MonoBehaviour {
        public FlexCollideCore[] colliders = new FlexCollideCore[0];
        public Transform[] exclusions = new Transform[0];
        public FlexBone[] boneList = new FlexBone[0];

        private bool _inited;


        /// <summary>
        /// Unity finds these message methods by name whatever their access level, so it still calls
        /// them although they are internal.
        /// </summary>
        internal virtual void Start() {
            build_bones();
        }

        private void build_bones() {
            if (_inited) {
                return;
            }

            for (var i = 0; i < boneList.Length; i++) {
                boneList[i].skeleton = this;
                boneList[i].Start();
            }

            _inited = true;
        }

        /// <summary>
        /// On first activation Unity calls OnEnable before Start, so the bones receive OnEnable
        /// before their Start.
        /// </summary>
        internal virtual void OnEnable() {
            for (var i = 0; i < boneList.Length; i++) {
                boneList[i].skeleton = this;
                boneList[i].OnEnable();
            }
        }

        internal virtual void Update() {
            for (var i = 0; i < boneList.Length; i++) {
                boneList[i].Update();
            }
        }

        internal virtual void FixedUpdate() {
            for (var i = 0; i < boneList.Length; i++) {
                boneList[i].FixedUpdate();
            }
        }

        internal virtual void LateUpdate() {
            for (var i = 0; i < boneList.Length; i++) {
                boneList[i].LateUpdate();
            }
        }

        internal virtual void OnDisable() {
            for (var i = 0; i < boneList.Length; i++) {
                boneList[i].OnDisable();
            }
        }

        internal void OnValidate() {
            for (var i = 0; i < boneList.Length; i++) {
                boneList[i].skeleton = this;
                boneList[i].OnValidate();
            }
        }

        internal void OnDrawGizmosSelected() {
            // Only this callback checks for a null boneList; the other callbacks expect the array
            // to exist.
            if (boneList != null) {
                for (var i = 0; i < boneList.Length; i++) {
                    boneList[i].skeleton = this;
                    boneList[i].OnDrawGizmosSelected();
                }
            }
        }
    }
}
