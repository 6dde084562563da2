/*
 * Plays a frame-by-frame sprite animation by swapping the sprite of the Image on the same object.
 * OnEnable caches the Graphic, and update_asset derives seconds per frame and the frame count from
 * the asset; OnEnable then either calls Play or shows frame 0. Play restarts the on_enter_frame
 * coroutine, which works out the current frame and the number of finished loops from the time
 * elapsed since Play, so a slow tick skips frames instead of slowing the animation. Loop is raised
 * when the loop count changes, and Complete when maxLoops is reached. After that, Stop resets and
 * passes the object to GameObjectUtils.SetActive with false if autoHide is set; otherwise
 * do_disable only resets state, as OnDisable and OnDestroy also do.
 */
using System;
using System.Collections;
using pure.assetdb;
using pure.utils;
using pure.utils.events;
using pure.utils.memory;
using XLua;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace pure.ui
{
    [LuaCallCSharp, RequireComponent(typeof(Graphic))]
    public abstract class PMovieClip_Dll : UIBehaviour,IEventDispatcher<MovieEvent>,IEventInvoker, IValueField<int>,IUIEffect
    {
        [SerializeField] private SpriteCollection_Dll _asset;
        // 视频资源
        public SpriteCollection_Dll asset
        {
            get => _asset;
            set
            {
                // The interval and frame count are recomputed first; the index is reset through
                // the field, so the displayed sprite changes only at the next set_index.
                if (_asset != value)
                {
                    _asset = value;
                    update_asset();
                    _frameIndex = 0;
                }
            }
        }

        private Graphic _graphic;
        [SerializeField] private int _frameIndex;

        public int frameIndex
        {
            get => _frameIndex;
            set
            {
                // Out-of-range values are still stored, but set_index ignores them and the
                // previous sprite stays.
                if (_frameIndex != value)
                {
                    _frameIndex = value;
                    set_index(_frameIndex);
                }
            }
        }

        // 是否自动播放
        public bool autoPlay;
        // 播放完成后 是否 自动隐藏
        public bool autoHide = true;
        // 0 <= N 代表 循环次数 0 为不循环 -1 为 无限
        public int maxLoops = -1;

       
        /// <summary>
        /// Loops already reported; compared with the computed count each tick so Loop fires once
        /// per change.
        /// </summary>
        private int _count;
        private int _totalFrame;
        private float _interval = 1;
        private SimpleEvent<MovieEvent> _events = new SimpleEvent<MovieEvent>();

        [NonSerialized]
        private Coroutine _runner;

        private SpriteInfo _currFrame;

        public bool playing { get; private set; }

        protected override void OnEnable()
        {
            if (_graphic == null)
            {
                _graphic = GetComponent<Graphic>();
            }
            
            update_asset();

            if (asset)
            {
                if (autoPlay)
                {
                    Play();
                }
                else
                {
                    set_index(0);
                    _frameIndex = 0;
                }
            }
        }

        private void update_asset()
        {
            if (asset)
            {
                // Frame rates below 3 are raised to 3: frameRate 12 gives 1/12 ≈ 0.083 s per
                // frame, frameRate 0 gives 1/3 s.
                _interval = 1.0f / Math.Max(3, asset.frameRate);
                _totalFrame = asset.sprites.Length;
            }
            else
            {
                _interval = 1;
                _totalFrame = 0;
            }
        }

        private void set_index(int val)
        {
            if (!asset)
            {
                return;
            }

            var sprites = asset.sprites;

            if (val < 0 || val >= sprites.Length)
            {
                return;
            }
        
            var curr = sprites[val];

            // Comparing with the last applied frame skips reassigning an unchanged sprite;
            // graphics other than Image only record the frame.
            if (curr != _currFrame)
            {
                _currFrame = curr;

                if (_graphic is Image)
                {
                    ((Image) _graphic).sprite = _currFrame.sprite;
                }
            }
        }

        public void Play()
        {
            if (IsActive() && Application.isPlaying && asset)
            {
                playing = true;

                _count = 0;
                if (_runner != null)
                {
                    StopCoroutine(_runner);
                }

                set_index(0);
                _runner = StartCoroutine(on_enter_frame());
            }
        }

        private IEnumerator on_enter_frame()
        {
            // StartCoroutine runs this body up to the first yield at once, so startTime is the
            // moment Play was called.
            var startTime = Time.time;
            _frameIndex = 0;

            if (!asset)
            {
                yield break;
            }

            int _loopCount = 0;

            // maxLoops 0 skips the body entirely and goes straight to the last frame and Complete;
            // -1 runs until stopped or disabled.
            while (maxLoops == -1 || _loopCount < maxLoops)
            {
                yield return null;
                var diff = Time.time - startTime;
                // Worked example: 10 frames at 0.1 s, diff 2.35 s gives _loopCount 2 and index 23
                // % 10 = 3.
                _loopCount = (int) (diff / (_interval * _totalFrame));
                var index = _totalFrame != 0 ? (int) (diff / _interval) % _totalFrame : 0;
                if (index != _frameIndex)
                {
                    _frameIndex = index;
                    set_index(_frameIndex);
                }

                // This also fires on the boundary that ends playback: with maxLoops 2, Loop is
                // raised for count 2 just before Complete.
                if (_loopCount != _count)
                {
                    _count = _loopCount;
                    _events.Invoke(MovieEvent.Loop);
                }
            }

            set_index(_totalFrame - 1);

            _events.Invoke(MovieEvent.Complete);

            // Cleared before Stop or do_disable so they do not call StopCoroutine on this running
            // coroutine.
            _runner = null;
            
            if (autoHide)
            {
                Stop();
            }
            else
            {
                do_disable();
            }
        }

        private void do_disable()
        {
            playing = false;
            if (_runner != null)
            {
                StopCoroutine(_runner);
            }

            _runner = null;
            _count = 0;
            _frameIndex = 0;
            
            // Clearing the cached frame makes the next set_index reassign the sprite even if it is
            // the same one.
            _currFrame = null;
        }

        /// <summary>
        /// 停止播放
        /// </summary>
        public void Stop()
        {
            do_disable();
            GameObjectUtils.SetActive(gameObject,false);
        }

        public void AddListener(Action<MovieEvent> action)
        {
            _events.AddListener(action);
        }

        public void RemoveListener(Action<MovieEvent> action)
        {
            _events.RemoveListener(action);
        }

        public void RemoveAllListeners()
        {
            _events.RemoveAllListeners();
        }

        protected override void OnDisable()
        {
            do_disable();
            base.OnDisable();
        }

        protected override void OnDestroy()
        {
            do_disable();
            RemoveAllListeners();
            base.OnDestroy();
        }

        void IValueField<int>.SetValue(int val)
        {
            // Goes through the frameIndex property so the sprite is updated too.
            frameIndex = val;
        }

        int IValueField<int>.GetValue()
        {
            return _frameIndex;
        }
    }
}
