/*
 * Drives a pooled effect object made of legacy Animation components, particle systems and
 * Animators, all assigned in the inspector. Play restarts each assigned component at the current
 * timeScale, and Stop halts them. SetActive chooses between Play and Stop. Play with a duration
 * also starts a coroutine that hands the object back to GameObjectPool when the delay ends.
 * SetTimeScale pushes a new speed to particles and Animators.
 */
using UnityEngine;

namespace pure.scene.asset
{
    using pure.utils.memory;
    using pure.utils.task;
    using System.Collections;

    public abstract class FxBulletPrefab_Dll : MonoBehaviour
    {
        [SerializeField]
        Animation[] _animations = new Animation[0];

        [SerializeField]
        ParticleSystem[] _particles = new ParticleSystem[0];

        [SerializeField]
        Animator[] _animators = new Animator[0];

        [System.NonSerialized]
        public float timeScale = 1;

        /// <summary>
        /// On enable, particles are stopped rather than played. A null slot is logged with the
        /// object's full path and its index, and a null array gets a separate log.
        /// </summary>
        internal void OnEnable() {
            if (_particles != null)
            {
                for (var i = 0; i < _particles.Length; i++)
                {
                  if (_particles[i]) _particles[i].Stop();
                  else Debug.LogError(string.Format("{0} 粒子[{1}]丢失 ", transform.GetFullPath(), i), gameObject);
                }
            }
            else
            {
                Debug.LogError(transform.GetFullPath() + " 粒子丢失", gameObject);
            }
            // Does nothing when timeScale is already within 0.001 of 1.
            SetTimeScale(1);
        }

        public void Stop() {
            if (_particles != null) {
                foreach (var particle in _particles) {
                    if (particle) particle.Stop();
                }
            }

            if (_animations  != null) {
                foreach (var anime in _animations) {
                    if (anime) anime.Stop();
                }
            }


            if(_animators != null) {
                foreach (var anime in _animators) {
                    if (anime) anime.enabled = false;
                }
            }
        }

        public void Play(float duration) {
            Play();
            // The coroutine runs on this MonoBehaviour. If the object is disabled before the delay
            // ends, the coroutine stops and the object is not returned to the pool.
            StartCoroutine(delay_play(duration));
        }

        public void Play() {
            if (_particles != null) {
                foreach (var particle in _particles) {
                    if (particle) {
                        var main    = particle.main;
                        particle.Stop();
                        main.simulationSpeed    = timeScale;
                        // Passing false plays only this system, not its child systems.
                        particle.Play(false);
                    }
                }
            }

            if(_animations != null) {
                foreach (var anime in _animations) {
                    if(anime) {
                        anime.Stop();
                        anime.Play();
                    }
                }
            }

            if(_animators != null) {
                foreach(var anime in _animators) {
                    if(anime) {
                        anime.speed = timeScale;
                        anime.enabled = true;
                    }
                }
            }
        }

        public void SetTimeScale(float scale) {
            // Changes smaller than 0.001 are ignored, so 1.0005 against a current scale of 1
            // leaves everything untouched. Legacy Animation components get no speed change here.
            if (Mathf.Abs(scale - timeScale) > 1e-3f) {
                timeScale = scale;

                if (_particles != null) {
                    foreach (var particle in _particles) {
                        if (particle) {
                            var main    = particle.main;
                            main.simulationSpeed    = timeScale;
                        }
                    }
                }

                if (_animators != null) {
                    foreach (var anime in _animators) {
                        if (anime) anime.speed = scale;
                    }
                }
            }
        }

        IEnumerator delay_play(float due) {
            // Steps the delay enumerator once per frame until it finishes, then returns this
            // object to the pool.
            var e = CoroutineTask.Delay(due);
            while (e.MoveNext()) yield return null;
            GameObjectPool.Back(gameObject);
        }


        public void SetActive(bool val) {
            if (val) {
                Play();
            }
            else {
                Stop();
            }
        }

    }
}
