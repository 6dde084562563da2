/*
 * Keeps the text exactly as given with its tags, and hands the base text the result of HtmlParser,
 * which also returns the tags found. A coroutine loads each tag's asset and then marks the graphic
 * dirty. On every mesh rebuild each tag marks out its quad, and only once all assets are ready do
 * the tags go to the sprite graphic and, once per text, add their movies to the container. Clicks
 * are tested against link tags and reported to the listeners as the object's name and the link's
 * data.
 */
using System;
using System.Collections;
using pure.ui;
using pure.utils.events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XLua;

namespace game.ui
{
    /// <summary>
    /// Text with inline tags (links, colours, icons, movies, prefabs): the tags are taken out of
    /// the text when it is set, their assets load, and they are drawn over the quads the text
    /// leaves for them. A click on a link raises the text's name and the link's href.
    /// </summary>
    public abstract class PRichText_Dll : PText_Dll, IPointerClickHandler, IEventDispatcher<string, string>, ILuaEvent
    {
        public GameObject talkIcon;
        public PSpriteGraphic_Dll spriteGraphic;
        public RectTransform movieContainer;

        /// <summary>
        /// Holds the raw text; base.text holds the parsed result.
        /// </summary>
        private string _source = string.Empty;
        private ITextTag[] _tags = Array.Empty<ITextTag>();
        private bool _movieFilled;
        private Coroutine _loading;
        private readonly SimpleEvent<string, string> _events = new SimpleEvent<string, string>();

        /// <summary>
        /// The text as given, tags and all.
        /// </summary>
        public override string text
        {
            get => _source;
            set
            {
                value ??= string.Empty;
                // Setting the same text does not parse or load again.
                if (_source == value) return;
                _source = value;
                // The old tags let go of this host before the new ones are made.
                exit_tags();
                base.text = HtmlParser.Parse(this, value, out _tags);
                _movieFilled = false;
                // While inactive, loading waits until OnEnable starts it.
                if (isActiveAndEnabled)
                {
                    // Stopping the earlier load keeps a single coroutine working on the current
                    // tags.
                    if (_loading != null) StopCoroutine(_loading);
                    _loading = StartCoroutine(load_assets());
                }
            }
        }

        private IEnumerator load_assets()
        {
            foreach (var t in _tags)
            {
                // Each tag's loader is stepped here, one step per frame, and the tags load one
                // after another.
                var e = t.LoadAsset();
                while (e.MoveNext()) yield return null;
            }
            _loading = null;
            // Rebuilding the mesh lets OnPopulateMesh find every asset ready and draw the tags.
            SetAllDirty();
        }

        private bool assets_ready()
        {
            foreach (var t in _tags)
            {
                if (!t.isAssetReady) return false;
            }
            return true;
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            base.OnPopulateMesh(toFill);
            // Quads are filled on every rebuild, even before the assets are ready, so their rects
            // exist for hit tests.
            foreach (var t in _tags)
            {
                t.FillTextMesh(toFill);
            }
            if (!assets_ready()) return;
            using (new PSpriteGraphic_Dll.Guard(spriteGraphic))
            {
                foreach (var t in _tags)
                {
                    t.FillGraphic();
                }
            }
            // Movies are added once for each text; a new text clears the flag.
            if (!_movieFilled)
            {
                _movieFilled = true;
                var container = movieContainer ? movieContainer : rectTransform;
                foreach (var t in _tags)
                {
                    t.FillMovie(container);
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The click is turned into the text's local space; if no local point can be found,
            // nothing is raised.
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position,
                    eventData.pressEventCamera, out var local))
            {
                return;
            }
            foreach (var t in _tags)
            {
                // Only link tags respond, and the first one hit raises the event.
                if (t is HrefTag && t.HitTest(local))
                {
                    _events.Invoke(name, t.data);
                    return;
                }
            }
        }

        private void exit_tags()
        {
            foreach (var t in _tags)
            {
                t.Exit();
            }
            _tags = Array.Empty<ITextTag>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Starts loading again when the tags of a text set while inactive, or of a load cut
            // short by being disabled, are not yet ready.
            if (_tags.Length != 0 && !assets_ready())
            {
                _loading = StartCoroutine(load_assets());
            }
        }

        protected override void OnDestroy()
        {
            exit_tags();
            base.OnDestroy();
        }

        public void AddListener(Action<string, string> action)
        {
            _events.AddListener(action);
        }

        public void RemoveListener(Action<string, string> action)
        {
            _events.RemoveListener(action);
        }

        public void RemoveAllListeners()
        {
            _events.RemoveAllListeners();
        }

        public void AddListener(LuaFunction call)
        {
            _events.AddListener(call.Cast<Action<string, string>>());
        }

        public void RemoveListener(LuaFunction call)
        {
            _events.RemoveListener(call.Cast<Action<string, string>>());
        }
    }
}
