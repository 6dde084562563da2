/*
 * Shows an icon chosen by string id on the GameObject's image, or on its PMovieClip_Dll for
 * animated icons. Setting icon or enabling the component runs load_image, which cancels any
 * pending load and resolves the id to a file and type through IconUtils. It then starts a
 * coroutine that waits for AssetUtils to load the asset before handing it to the image or movie.
 * Disabling or destroying clears both renderers, and the stored id is loaded again on the next
 * enable.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using pure.assetdb;
using pure.refactor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace pure.ui
{
    [RequireComponent(typeof(Graphic), typeof(IImage))]
    public abstract class PIcon_Dll : UIBehaviour, IUIElement, IValueField<string>
    {
        [SerializeField, Asset(typeof(Sprite), "png")] private string _iconId;

        private Coroutine _loadOperation;
        private PMovieClip_Dll _movie;
        private IImage _image;

        public string icon
        {
            get { return _iconId; }
            set
            {
                if (_iconId != value) {
                    _iconId = value;
                    load_image();
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();
            _movie = GetComponent<PMovieClip_Dll>();
            _image = GetComponent<IImage>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // In edit mode the components are looked up again on each enable rather than relying
            // on Awake.
            if (!Application.isPlaying) {
                _movie = GetComponent<PMovieClip_Dll>();
                _image = GetComponent<IImage>();
            }
            // In game mode a leftover sprite named NullIcon is dropped before the real icon loads.
            if (Application.isPlaying && AssetUtils.isGameMode && _image.sprite && _image.sprite.name == "NullIcon") {
                _image.sprite = null;
            }

            load_image();
        }

        private void load_image()
        {
            // While inactive the id is only stored; OnEnable loads it later.
            if (!isActiveAndEnabled) return;
            // Stopping the previous coroutine means only the latest id is applied, so a slow
            // earlier load cannot overwrite a newer icon.
            remove_loader();
            string file;
            IconType type;
            if (tryget_icon(_iconId, out file, out type)) {
                _loadOperation = StartCoroutine(load_process(file, type));
            } else {
                clear_renderer();
            }
        }

        private static bool tryget_icon(string icon, out string file, out IconType type)
        {
            // In play mode outside game mode, an empty or unknown id is swapped for NullIcon so a
            // placeholder shows instead of nothing.
            if (!AssetUtils.isGameMode && Application.isPlaying) {
                if (string.IsNullOrEmpty(icon) || !IconUtils.TryGet(icon, out file, out type)) {
                    icon = "NullIcon";
                }
            }
            // An empty id returns false with an empty file, which makes load_image clear the
            // renderers.
            if (string.IsNullOrEmpty(icon)) {
                file = string.Empty;
                type = IconType.Image;
                return false;
            }
            return IconUtils.TryGet(icon, out file, out type);
        }
        private IEnumerator load_process(string file, IconType type)
        {
            switch (type) {
                case IconType.Image: {
                    if (_image == null) yield break;
                    // Waits one frame before starting the load.
                    yield return null;
                    var loader = AssetUtils.Load<Sprite>(file, AssetLife.SceneLife);
                    while (loader.isDone == false) {
                        yield return null;
                    }
                    // The loaded sprite is applied only if the component is still active when the
                    // load finishes.
                    if (IsActive()) {
                        _image.sprite = loader.asset;
                        _image.enabled = true;
                    }
                }
                    break;
                case IconType.Movie: {
                    if (_movie == null) yield break;
                    yield return null;
                    var loader = AssetUtils.Load<ScriptableObject>(file, AssetLife.SceneLife);
                    while (loader.isDone == false) {
                        yield return null;
                    }
                    if (IsActive()) {
                        // The asset is cast with as, so a ScriptableObject of another type leaves
                        // the movie with a null asset.
                        _movie.asset = loader.asset as SpriteCollection_Dll;
                        _movie.enabled = true;
                        if (_image != null) {
                            _image.enabled = true;
                        }
                    }
                }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        private void remove_loader()
        {
            if (_loadOperation != null) {
                StopCoroutine(_loadOperation);
            }

            _loadOperation = null;
        }

        /// <summary>
        /// Stops and empties the movie and hides the image; each is checked, so either may be
        /// absent.
        /// </summary>
        private void clear_renderer()
        {
            if (_movie) {
                _movie.Stop();
                _movie.asset = null;
                _movie.enabled = false;
            }
            if (_image != null) {
                _image.sprite = null;
                _image.enabled = false;
            }
        }

        protected override void OnDisable()
        {
            clear_renderer();
            base.OnDisable();
        }

        protected override void OnDestroy()
        {
            // The coroutine is stopped here as well because OnDisable only clears the renderers.
            remove_loader();
            clear_renderer();
            base.OnDestroy();
        }

        void IValueField<string>.SetValue(string val)
        {
            icon = val;
        }
        string IValueField<string>.GetValue()
        {
            return _iconId;
        }
    }
}
