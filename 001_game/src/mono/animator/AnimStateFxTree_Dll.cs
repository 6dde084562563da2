/*
 * State behaviour that, on state entry, adds a RunnerMono to the animator's GameObject to play a
 * fire-effect tree file. The runner wraps the GameObject and animator in an AnimEntity, ticks an
 * FxFireRunner once per frame with the game time until it reports Done, disposes it and then
 * removes itself. Leaving the state only clears _running and does not stop a runner that has
 * already started.
 */
using System.Collections;
using game.ai.entity;
using game.ai.firefx;
using pure.assetdb;
using pure.refactor;
using pure.ticker;
using UnityEngine;

namespace game.mono.animator {
    public abstract class AnimStateFxTree_Dll : StateMachineBehaviour {
        [Asset(".tree", "树文件")]
        public string fxTree;
        bool _running;
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            if (!_running) {
                _running = true;
                animator.gameObject.AddComponent<RunnerMono>().Play(fxTree, animator);
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            base.OnStateExit(animator, stateInfo, layerIndex);
            _running = false;
        }

        /// <summary>
        /// Entity placed at the GameObject's position with a renderer built from the GameObject and
        /// animator, which gives the effect runner a model to act on.
        /// </summary>
        class AnimEntity : NativeEntity {
            internal AnimEntity(GameObject go, Animator a) {
                this.Attach(new SingleRenderer(go, a));
                this.MoveTo( go.transform.position );
                this.name = go.name;
            }
        }

        class RunnerMono : MonoBehaviour {
            internal void Play(string fx, Animator a) {
                StartCoroutine(DoPlay(fx, a));
            }

            IEnumerator DoPlay(string tree, Animator a) {
                // If the tree file is not found, the component destroys itself without playing
                // anything.
                if (TreeFileUtils.TryGet(tree, out FireFxRoot f)) {
                    var model  = new AnimEntity(gameObject, a);
                    var runner = new FxFireRunner(model, f);
                    model.time = GameTicker.GetTime();
                    while (true) {
                        model.time = GameTicker.GetTime();
                        runner.Tick(model.time.time);
                        if (runner.Done) {
                            break;
                        } else {
                            yield return null;
                        }
                    }

                    runner.Dispose();
                }

                Destroy(this);
            }
        }
    }
}
