/*
 * Plays one audio clip for an animator. Enter picks an AudioSource and registers with the
 * scene-life main-thread ticker, whose Tick steps the play coroutine each frame and unregisters
 * once it ends. The coroutine first steps a nested loader that fetches the clip by asset path,
 * then starts playback after the configured delay. With the NewSource mask it adds a fresh
 * AudioSource under a child object and destroys it once the clip length plus delay has passed;
 * otherwise it plays on an existing source and finishes at once. Exit stops or removes the sound
 * only when StopAtEnd is set.
 */
using System.Collections;
using pure.assetdb;
using pure.utils.debug;
using pure.utils.mathTools;
using pure.utils.memory;
using pure.ticker;
using UnityEngine;

namespace game.mono.animator
{
    internal class AnimAudioPlayer : ITicker
    {
        private static TickerHeap ticker => GameTicker.mainThreadSceneLife;

        /// <summary>
        /// Name of the child object that holds per-play AudioSource components; the named-source
        /// lookup skips sources whose object has this name.
        /// </summary>
        private const string TEMP_SOURCE = "__TEMP_AUDIO_SOURCE__";

        public readonly AssetPtr asset;

        private readonly string _source;
        private readonly PlayMaskMode _mask;
        private readonly float _delay;
        private readonly Animator _animator;
        /// <summary>
        /// Source chosen in Enter; Exit sets it back to null.
        /// </summary>
        private AudioSource _src;
        private AudioClip _clip;
        /// <summary>
        /// Coroutine from play(); null means nothing is left to step, and the next Tick then
        /// unregisters.
        /// </summary>
        private IEnumerator _process;


        private bool newSource => (_mask & PlayMaskMode.NewSource) != 0;

        public bool isDone { get; private set; } = false;

        public AnimAudioPlayer(Animator anim, string src, AssetPtr asset, PlayMaskMode mask, float delay)
        {
            _animator = anim;

            _source = src;
            this.asset = asset;
            _mask = mask;
            _delay = delay;
            
        }


        /// <summary>
        /// When no source is found nothing is scheduled and isDone stays false.
        /// </summary>
        internal void Enter()
        {
            _src = find_source();
            if (_src)
            {
                _process = play();
                ticker.Add(this);
            }
        }

        /// <summary>
        /// Each call advances the coroutine by one step; once the coroutine is exhausted, or
        /// cleared by Exit, the player removes itself from the ticker.
        /// </summary>
        void ITicker.Tick(double now)
        {
            if (_process != null && !_process.MoveNext())
            {
                _process = null;
            }

            if (_process == null)
            {
                ticker.Remove(this);
            }
        }

        /// <summary>
        /// Stepping load() inline keeps the wait inside this coroutine, so one tick runs one loader
        /// step.
        /// </summary>
        private IEnumerator play()
        {
            var loader = load();
            while (loader.MoveNext())
            {
                yield return null;
            }

            // A missing clip ends the coroutine; for NewSource the added component is destroyed
            // because nothing will use it.
            if (!_clip)
            {
                if (newSource)
                {
                    isDone = true;
                    Object.DestroyImmediate(_src);
                }
                // Never play
                yield break;
            }

            _src.clip = _clip;
            _src.loop = (_mask & PlayMaskMode.Loop) != 0;
            // PlayDelayed takes seconds, so the same _delay is also added into the lifetime below.
            _src.PlayDelayed(_delay);

            if (!newSource)
            {
                // No life control, just play.
                isDone = true;
                yield break;
            }

            // Example: a 2.5 s clip with a 0.5 s delay started at unscaled time 10 gives due 13.
            // Unscaled time keeps this lifetime independent of Time.timeScale.
            float due = Time.unscaledTime + _clip.length + _delay;

            // The loop also ends early if the source was destroyed elsewhere, for example by Exit.
            while (_src && Time.unscaledTime <= due)
            {
                yield return null;
            }

            Object.DestroyImmediate(_src);

            ticker.Remove(this);
            isDone = true;
        }

        private IEnumerator load()
        {
            // The AssetPtr converts to its path string; an empty path logs an error and leaves
            // _clip null.
            string file = (string)asset;
            if (string.IsNullOrEmpty(file))
            {
                GlobalLogger.Error($"{_animator} sound is empty");
                yield break;
            }
            // Loaded with scene lifetime and polled once per step until done.
            var loader = AssetUtils.Load<AudioClip>(file, AssetLife.SceneLife);
            while (!loader.isDone)
            {
                yield return null;
            }
            _clip = loader.asset;
            if (_clip == null)
            {
                GlobalLogger.Error($"{_animator} sound load error at {file}");
            }
        }


        /// <summary>
        /// Without StopAtEnd the sound keeps going after the state exits, and the ticker still runs
        /// it to completion.
        /// </summary>
        internal void Exit()
        {
            if ((_mask & PlayMaskMode.StopAtEnd) == 0)
            {
                return;
            }

            isDone = true;
            _process = null;
            ticker.Remove(this);

            if (_src)
            {
                if (newSource)
                {
                    // The short delay destroys the temporary component a moment after this call
                    // rather than during it.
                    Object.Destroy(_src, 0.05f);
                }
                else if (_src.clip == _clip)
                {
                    _src.Stop();
                    _src.clip = null;
                }
            }
            _src = null;
        }

        /// <summary>
        /// Lookup order: with NewSource, add a component under the TEMP_SOURCE child, creating that
        /// child at zero local scale if it is missing. With an empty source name, use the animator
        /// object's own AudioSource. Otherwise use the first AudioSource in the hierarchy whose
        /// object name matches, or null.
        /// </summary>
        private AudioSource find_source()
        {
            var farther = _animator.gameObject;

            if (newSource)
            {
                Transform tmpSrc = farther.transform.Find(TEMP_SOURCE);
                if (!tmpSrc)
                {
                    var tmpSrcGo = new GameObject(TEMP_SOURCE);
                    tmpSrc = tmpSrcGo.transform;
                    tmpSrc.SetParent(farther.transform);
                    tmpSrc.localPosition = Vector3.zero;
                    tmpSrc.localRotation = Quaternion.identity;
                    tmpSrc.localScale = Vector3.zero;
                }

                // A new component is added on every play, so overlapping plays each get their own
                // source on the same child.
                AudioSource tmpAudioSource = tmpSrc.gameObject.AddComponent<AudioSource>();
                AudioSource audioSource = farther.GetComponent<AudioSource>();
                if (audioSource)
                {
                    audioSource.CopyTo(tmpAudioSource);
                }
                return tmpAudioSource;
            }
            if (string.IsNullOrEmpty(_source))
            {
                return farther.GetComponent<AudioSource>();
            }

            using (var box = new RecycleListVO<AudioSource>())
            {
                var list = box.list;
                farther.GetComponentsInChildren(list);
                AudioSource src = null;
                for (int i = 0; i < list.Count; i++)
                {
                    AudioSource audioSource = list[i];
                    if (audioSource.name == TEMP_SOURCE)
                    {
                        continue;
                    }
                    if (string.IsNullOrEmpty(_source) || audioSource.name == _source)
                    {
                        src = audioSource;
                        break;
                    }
                }
                return src;
            }
        }
    }
}
