/*
 * Plays a list of video clips one after another through a VideoPlayer, copying each frame's
 * texture into a RawImage and raising (name, index) after each clip ends. Playback starts on
 * enable when playOnAwake is set and clips exist, or on demand through Play or the bool value
 * field, both of which stop running coroutines and restart at the first clip. For looping clips,
 * loopRange sets a jump back from near the end. The mesh is emptied while the image has no
 * texture.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using pure.assetdb;
using pure.refactor;
using pure.ui;
using pure.utils.events;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using XLua;
using WaitForSeconds = UnityEngine.WaitForSeconds;

namespace game.ui
{
    /// <summary>
    /// 序列视频播放器
    /// </summary>
    public abstract class RawVideoQueue_Dll :
        UIBehaviour,
        IUIChangable<int>,
        IEventDispatcher<string, int>,
        IEventInvoker,
        ILuaEvent,
        IValueField<bool>,
        IMeshModifier
    {
        public bool playOnAwake = true;

        [AssetPtr(typeof(VideoClip))]
        public AssetPtr[] clipPtrs = new AssetPtr[0];

        [SerializeField] private VideoPlayer _videoPlayer;
        [SerializeField] private RawImage _rawImage;

        [BlackList] public AudioSource audioSource;

        private bool _playing;

        /// <summary>
        /// x is the time to jump back to, and y is how many seconds before the end the jump
        /// happens; it is read only for looping clips.
        /// </summary>
        [SerializeField, BlackList] public Vector2 loopRange;
        private readonly SimpleEvent<string, int> _event = new();

        #region Internal

        #region Life

        protected override void Awake()
        {
            if (!_videoPlayer)
                _videoPlayer = GetComponent<VideoPlayer>();
            if (!_rawImage)
                _rawImage = GetComponent<RawImage>();
            // Turned off so that only this component's coroutine starts playback.
            _videoPlayer.playOnAwake = false;
        }

        protected override void OnEnable()
        {
            if (clipPtrs == null || clipPtrs.Length == 0)
                return;
            if (playOnAwake)
                StartCoroutine(play());
        }

        private IEnumerator play_clip(AssetPtr clip)
        {
            _videoPlayer.source = VideoSource.Url;
            _videoPlayer.url = Asset_Video.URL(clip);
            _videoPlayer.Prepare();
            // Waits one frame at a time for Prepare, then for the first texture, before reading
            // the length.
            while (_videoPlayer.isPrepared == false)
                yield return null;
            _videoPlayer.Play();
            while (_videoPlayer.texture == false)
                yield return null;
            var len = _videoPlayer.length;
            var loop = _videoPlayer.isLooping;
            bool retry = false;
            while (_videoPlayer.isPlaying)
            {
                if (loop)
                {
                    // Example: with length 10 and loopRange (2, 1), time jumps to 2 once it
                    // reaches 9; retry blocks a second jump until time drops below 9 again.
                    if (_videoPlayer.time >= len - loopRange.y && !retry)
                    {
                        _videoPlayer.time = loopRange.x;
                        retry = true;
                    }

                    if (_videoPlayer.time < len - loopRange.y)
                        retry = false;
                }

                var tex = _videoPlayer.texture;
                if (tex)
                    _rawImage.texture = tex;
                yield return null;
            }

            // Clearing the image texture lets ModifyMesh empty the mesh between clips.
            _videoPlayer.Stop();
            _rawImage.texture = null;
        }

        private IEnumerator play()
        {
            _playing = true;
            int index = 0;
            while (index < clipPtrs.Length)
            {
                var e = play_clip(clipPtrs[index]);
                // Drives the clip coroutine by hand, yielding one frame per step and discarding
                // its own yield values.
                while (e.MoveNext())
                    yield return null;
                // Raised after each clip, with the index of the clip that just ended.
                _event.Invoke(name, index);
                index++;
            }

            _playing = false;
            yield return new WaitForSeconds(0.1f);
        }

        #region ILuaEvent<Index>

        public void RemoveAllListeners()
        {
            _event.RemoveAllListeners();
        }

        #endregion

        protected override void OnDisable()
        {
            StopAllCoroutines();
            _videoPlayer.Stop();
            base.OnDisable();
        }

        #endregion

        #region IValueField<bool>

        /// <summary>
        /// True restarts the queue from the first clip and false stops the player; in both cases
        /// running coroutines stop first.
        /// </summary>
        void IValueField<bool>.SetValue(bool val)
        {
            StopAllCoroutines();
            if (val)
                StartCoroutine(play());
            else
                _videoPlayer.Stop();
            _playing = val;
        }

        bool IValueField<bool>.GetValue() => _playing;

        #endregion

        #region ILuaEventDispatcher<string,Index>

        public void AddListener(LuaFunction call)
        {
            _event.AddListener(call.Cast<Action<string, int>>());
        }

        public void RemoveListener(LuaFunction call)
        {
            _event.RemoveListener(call.Cast<Action<string, int>>());
        }

        public void AddListener(Action<string, int> action)
        {
            _event.AddListener(action);
        }

        public void RemoveListener(Action<string, int> action)
        {
            _event.RemoveListener(action);
        }

        #endregion

        #region IMeshModifier

        void IMeshModifier.ModifyMesh(Mesh mesh)
        {
        }

        void IMeshModifier.ModifyMesh(VertexHelper verts)
        {
            // With no texture, all vertices are cleared so nothing is drawn.
            if (!_rawImage.texture)
            {
                verts.Clear();
            }
        }

        #endregion

        protected override void OnDestroy()
        {
            base.OnDestroy();
            RemoveAllListeners();
        }

        #endregion

        [BlackList]
        public void Play()
        {
            // Restarts the queue from the first clip even if it is already playing.
            StopAllCoroutines();
            StartCoroutine(play());
        }
    }
}
