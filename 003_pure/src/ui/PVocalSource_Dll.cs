/*
 * Plays a voice clip chosen by a source key. Each change of source, and each enable, cancels any
 * pending load, stops and clears the AudioSource, and then starts a coroutine. The coroutine
 * resolves the key to a path with XLang.FindAudio, loads the AudioClip for the scene's lifetime
 * and plays it once loading finishes. Disable and destroy run the same cancel-and-stop steps, so
 * at most one load is pending.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using pure.assetdb;
using pure.lang;
using pure.refactor;
using pure.utils.debug;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace pure.ui
{
    [RequireComponent(typeof(AudioSource))]
    public abstract class PVocalSource_Dll : UIBehaviour,IUIElement,IValueField<string>
    {
        #region setting
        [SerializeField, Asset("mp3")] string _source;
        #endregion

        #region implement
        public string source
        {
            get
            {
                return _source;
            }

            set
            {
                if (_source != value)
                {
                    _source = value;
                    load();
                }
            }
        }
        #endregion
        #region implement monobehbavior
        Coroutine _process;

        protected override void OnEnable()
        {
            base.OnEnable();
            // Outside play mode the serialized reference is refreshed from the required
            // AudioSource.
            if(!Application.isPlaying)
                _audio = GetComponent<AudioSource>();
            load();
        }

        void load()
        {
            clear_process();
            stop_audio();
            // Coroutines cannot start on an inactive object, and an empty key simply leaves the
            // source silent.
            if (isActiveAndEnabled && !string.IsNullOrEmpty(_source))
            {
                _process = StartCoroutine(load_process());
            }
        }

        IEnumerator load_process()
        {
            if (!_audio)
            {
                GlobalLogger.Error($"{name} has no AudioListener");
                yield break;
            }
            // An unknown key leaves the source stopped and clears _process.
            if (!XLang.FindAudio(_source, out var path))
            {
                    
                stop_audio();
                _process = null;
                yield break;
            }
            var loader = AssetUtils.Load<AudioClip>(path, AssetLife.SceneLife);
            while (!loader.isDone)
            {
                yield return null;
            }

            // The object may have been disabled while loading; in that case the clip is neither
            // assigned nor played.
            if (IsActive())
            {
                var clip = loader.asset;
                if (clip)
                {
                    _audio.clip = clip;
                    _audio.Play();
                }
                else
                {
                    _audio.clip = null;
                    _audio.Stop();
                    GlobalLogger.Error($"{name} play {_source} failed");
                }
            }
        }

        void clear_process()
        {
            if (_process != null)
            {
                StopCoroutine(_process);
            }
            _process = null;
        }

        void stop_audio()
        {
            if (_audio)
            {
                _audio.Stop();
                _audio.clip = null;
            }
        }

        protected override void OnDisable()
        {
            clear_process();
            stop_audio();
            base.OnDisable();
        }

        protected override void OnDestroy()
        {
            clear_process();
            stop_audio();
            base.OnDestroy();
        }
        #endregion

        #region impl ivaluefield
        /// <summary>
        /// Setting through the property means that assigning the same key again does not restart
        /// playback.
        /// </summary>
        void IValueField<string>.SetValue(string val)
        {
            this.source = val;
        }

        string IValueField<string>.GetValue()
        {
            return this._source;
        }
        #endregion
        #region component
        [SerializeField]
        AudioSource _audio;
        #endregion

        #region implement IUIElement

        string IUIElement.name => name;

        Transform IUIElement.transform => transform;
        #endregion
    }
}
