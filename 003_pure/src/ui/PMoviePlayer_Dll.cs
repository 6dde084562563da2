/*
 * Plays a video clip into the RawImage on the same object through a VideoPlayer. Awake finds both
 * components, turns off looping and play-on-awake, and hides the image. Play subscribes to
 * loopPointReached and runs play_url, which resolves the URL with Asset_Video.URL, prepares the
 * clip and starts it. The image is shown only once a texture exists, and Update then copies the
 * player's texture to the image every frame while it plays. When the clip ends, each Lua listener
 * gets the object's name half a second later. The bool value field starts or stops playback, and
 * the string field holds the file path.
 */
using System;
using System.Collections;
using pure.assetdb;
using pure.refactor;
using pure.utils.events;
using UnityEngine.Rendering;
using XLua;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

namespace pure.ui
{
    [LuaCallCSharp, RequireComponent(typeof(VideoPlayer),typeof(RawImage))]
    public abstract class PMoviePlayer_Dll : UIBehaviour, ILuaEvent,IEventInvoker,IUIElement,IValueField<bool>,IValueField<string>
    {
        [Asset(typeof(VideoClip),"mp4")]
        [SerializeField] private string _url = string.Empty;

        /// <summary>
        /// A new path takes effect only at the next Play.
        /// </summary>
        [BlackList]
        public string file
        {
            get => _url;
            set => _url = value;
        }

        [SerializeField] private VideoPlayer _videoPlayer;
        [SerializeField] private RawImage _rawImage;

        private SimpleEvent<string> _event = new SimpleEvent<string>();

        [BlackList]
        public AudioSource audioSource;

        /// <summary>
        /// Mirror of _rawImage.enabled so set_image_visible touches the component only on a change;
        /// Awake seeds it from the real state so the first hide really disables the image.
        /// </summary>
        private bool _visible;
        /// <summary>
        /// Only the value last passed to IValueField&lt;bool&gt;.SetValue; Play, Stop and the end
        /// of the clip leave it unchanged.
        /// </summary>
        private bool _playing;
        
        private void set_image_visible(bool value)
        {
            if (_visible != value)
            {
                _visible = value;
                _rawImage.enabled = value;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            
            if (!_videoPlayer)
            {
                _videoPlayer = GetComponent<VideoPlayer>();
            }

            if (!_rawImage)
            {
                _rawImage = GetComponent<RawImage>();
            }

            _videoPlayer.isLooping = false;
            _videoPlayer.playOnAwake = false;
            _visible = _rawImage.enabled;
            set_image_visible(false);
        }

        private IEnumerator play_url()
        {
            set_image_visible(false);
            _videoPlayer.source = VideoSource.Url;
            var url = Asset_Video.URL(_url);
            _videoPlayer.url = url;
            _prepareFailed = false;
            // Removing before adding keeps repeated calls from stacking the handler.
            _videoPlayer.errorReceived -= on_error;
            _videoPlayer.errorReceived += on_error;
            _videoPlayer.Prepare();

            while (!_videoPlayer.isPrepared)
            {
                // Gives up when on_error has fired or the resolved URL is empty, leaving the image
                // hidden.
                if (_prepareFailed || string.IsNullOrEmpty(url))
                {
                    utils.debug.GlobalLogger.Log($"not ready: {url}");
                    yield break;
                }
                yield return null;
            }
            
            _videoPlayer.Play();

            // The texture can still be null right after Play, so the image stays hidden until the
            // first frame exists.
            while (!_videoPlayer.texture)
            {
                yield return null;
            }

            set_image_visible(true);
        }

        private bool _prepareFailed;

        private void on_error(VideoPlayer player, string message)
        {
            _prepareFailed = true;
        }

        protected void Update()
        {
            if (isActiveAndEnabled)
            {
                if (_videoPlayer && _videoPlayer.isPlaying && _videoPlayer.texture)
                {
                    _rawImage.texture = _videoPlayer.texture;
                }
            }
        }

        public void Play()
        {
            // Unlike SetValue(true), this does not stop coroutines already running.
            _videoPlayer.loopPointReached -= on_complete;
            _videoPlayer.loopPointReached += on_complete;
            StartCoroutine(play_url());
        }
        
        private void on_complete(VideoPlayer player)
        {
            // Unsubscribing makes the notice fire at most once per Play.
            _videoPlayer.loopPointReached -= on_complete;
            // Listeners hear about completion 0.5 s after the clip ends; disabling the object or
            // calling Stop or SetValue within that time cancels the notice.
            StartCoroutine(delay_invoke());
        }

        private IEnumerator delay_invoke()
        {
            yield return new WaitForSeconds(0.5f);
            _event.Invoke(name);
        }

        public void Stop()
        {
            // This also cancels a pending play_url or completion notice; the image is left as it
            // is.
            StopAllCoroutines();
            _videoPlayer.loopPointReached -= on_complete;
            _videoPlayer.Stop();
        }
        
        public void RemoveAllListeners()
        {
            _event.RemoveAllListeners();
        }

        public void AddListener(LuaFunction call)
        {
            _event.AddListener(call.Cast<Action<string>>());
        }
        
        public void RemoveListener(LuaFunction call)
        {
            _event.RemoveListener(call.Cast<Action<string>>());
        }
        
        protected override void OnDisable()
        {
            _videoPlayer.loopPointReached -= on_complete;
            StopAllCoroutines();
            base.OnDisable();
        }

        void IValueField<bool>.SetValue(bool val)
        {
            StopAllCoroutines();
            
            if (val)
            {
                Play();
            }
            else
            {
                _videoPlayer.loopPointReached -= on_complete;
                _videoPlayer.Stop();
                set_image_visible(false);
            }

            _playing = val;
        }

        bool IValueField<bool>.GetValue()
        {
            return _playing;
        }

        void IValueField<string>.SetValue(string val)
        {
            _url = val;
        }

        string IValueField<string>.GetValue()
        {
            return _url;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            RemoveAllListeners();
        }

        string IUIElement.name => name;

        Transform IUIElement.transform => transform;
    }
}
