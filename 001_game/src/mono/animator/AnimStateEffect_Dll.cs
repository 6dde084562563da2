/*
 * State behaviour that shows an effect prefab when its state is entered. It either hands the
 * prefab to a named FbxBone_Dll under the animator or spawns a pooled copy at the animator's
 * position that plays for duetime. _running blocks repeat starts until the state exits, and exit
 * clears the bone's prefab and the flags.
 */
using game.ai.entity;
using game.ai.firefx;
using pure.assetdb;
using pure.refactor;
using pure.scene.asset;
using pure.ticker;
using pure.utils.debug;
using pure.utils.memory;
using UnityEngine;

namespace game.mono.animator {
    public abstract class AnimStateEffect_Dll : StateMachineBehaviour {
        public GameObject prefab;
        public string boneName;

        [PropertyDescriptor("播放时长", "仅不吸附身体时有效")]
        public float duetime = 1;
        
        FbxBone_Dll _bone;
        [PropertyDescriptor("吸附至骨骼")]
        public bool  attachToBody = false;

        bool _running;
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            if (!prefab || _running) {
                return;
            }
            _running = true;
            if (attachToBody) {
                using (var l = new RecycleListVO<FbxBone_Dll>()) {
                    var list = l.list;
                    animator.GetComponentsInChildren<FbxBone_Dll>(list);
                    // The first child bone whose name equals boneName is used, and if none
                    // matches, _bone stays null and nothing is shown.
                    for (int i = 0; i < list.Count; ++i) {
                        if (list[i].name == boneName) {
                            _bone = list[i];
                            break;
                        }
                    }
                    if (_bone) {
                        _bone.prefab = prefab;
                    }
                }
            } else {
                var go = GameObjectPool.Get(prefab, LifeMode.SceneLife);
                var fx = go.GetComponent<FxBulletPrefab_Dll>();
                if (fx) {
                    go.transform.position = animator.transform.position;
                    go.SetActive(true);
                    fx.Play(duetime);
                } else {
                    
                    GameObjectPool.Back(go);
                    GlobalLogger.Error($"{go} has no FxBulletPrefab_Dll");
                }
            }
        }

        /// <summary>
        /// Pooled copies are not stopped here, and only the bone assignment is undone.
        /// </summary>
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            if (_bone) {
                _bone.prefab = null;
            }

            _bone    = null;
            _running = false;
        }

        
    }
}
