/*
 * Places an instance of a prefab inside the container and applies a local position, Euler rotation
 * and scale to it. Changing the prefab marks Style; Draw then clears the old children, spawns a
 * new instance and adds Size, so the transform values are applied in the same pass. Changing only
 * position, rotate or scale marks Size, and Draw just updates the local transform of the existing
 * instance.
 */
using pure.refactor;
using pure.utils.memory;
using UnityEngine;

namespace pure.scene.asset {
    public abstract class FbxBone_Dll : AssetBehaviorCore {
        [SerializeField]
        private GameObject _prefab;

        private Transform _instance;

        [EditorUseOnly]
        public bool drawGizmo;

        [SerializeField]
        private Vector3 _position = Vector3.zero;

        [SerializeField]
        private Vector3 _rotate = Vector3.zero;

        [SerializeField]
        private Vector3 _scale = Vector3.one;

        public GameObject prefab {
            get => _prefab;
            set {
                if (_prefab != value) {
                    _prefab = value;
                    Invalidate(pure.utils.task.InvalidateType.Style, true);
                }
            }
        }

        public Vector3 position {
            get => _position;
            set {
                if (_position != value) {
                    _position = value;
                    Invalidate(pure.utils.task.InvalidateType.Size);
                }
            }
        }
        
        public Vector3 rotate {
            get => _rotate;
            set {
                if (_rotate != value) {
                    _rotate = value;
                    Invalidate(pure.utils.task.InvalidateType.Size);
                }
            }
        }

        public Vector3 scale {
            get => _scale;
            set {
                if (_scale != value) {
                    _scale = value;
                    Invalidate(pure.utils.task.InvalidateType.Size);
                }
            }
        }

        public int nameHash { get; private set; }

        protected override void Awake() {
            // nameHash is computed once from the name in Awake, so renaming the object later does
            // not change it.
            nameHash = utils.mathTools.GUID.GetHashCode(name);
            base.Awake();
        }

        protected override void Draw() {
            if (IsInvalidate(pure.utils.task.InvalidateType.Style)) {
                draw_style();
                // Passing false records Size without starting another coroutine. The check below
                // sees it in this same Draw call, because the cache is cleared only after Draw
                // returns.
                Invalidate(pure.utils.task.InvalidateType.Size, false);
            }

            if (IsInvalidate(pure.utils.task.InvalidateType.Size)) {
                draw_gemomtry();
            }
        }

        private void draw_style() {
            ClearChildren();
            if (!_prefab) {
                return;
            }

            // If Get returns nothing, _instance stays null after ClearChildren, and draw_gemomtry
            // skips the update.
            var go = _prefab.Get(LifeMode.SceneLife);
            if (go) {
                _instance = go.transform;
                _instance.SetParent(container, false);
                go.SetActive(true);
                // An FxBulletPrefab_Dll on the root of the spawned object is started after the
                // object is activated.
                if (go.GetComponent<FxBulletPrefab_Dll>() is var fx && fx) {
                    fx.Play();
                }
                    

                // The layer is copied to the whole instance hierarchy so it matches this object's
                // layer.
                go.transform.SetLayerRecusive(gameObject.layer);
            }
        }

        private void draw_gemomtry() {
            if (_instance) {
                _instance.localPosition = _position;
                _instance.localRotation = Quaternion.Euler(_rotate);
                _instance.localScale = _scale;
            }
        }

        /// <summary>
        /// Clearing _instance keeps draw_gemomtry from writing to an object the base class has
        /// already handed back.
        /// </summary>
        protected override void ClearChildren() {
            base.ClearChildren();
            _instance = null;
        }
    }
}
