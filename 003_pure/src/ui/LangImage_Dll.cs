/*
 * Shows a localized sprite on a sibling IImage renderer, chosen by a string icon id. The id comes
 * from the icon setter, from SetValue, or in Awake from the file name of the serialized image
 * pointer. Each id change made while the component is active, and each OnEnable, goes through
 * start_load, which stops any running load coroutine before it starts a new one. The coroutine
 * resolves the id with FindSprite, waits on an asset task, then assigns the sprite and shows the
 * renderer. Disabling hides and empties the renderer, and destroying also stops the coroutine.
 */
using pure.assetdb;
using pure.refactor;
using pure.lang;
using pure.utils.debug;
using pure.utils.fileTools;
using pure.utils.memory;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace pure.ui
{
    [RequireComponent(typeof(Graphic), typeof(IImage))]
    public abstract class LangImage_Dll : UIBehaviour, IUIElement,IValueField<string>
    {
        public string icon
        {
            get => _iconId;
            set
            {
                // Assigning the same id again does not restart loading. A changed id starts
                // loading at once when the component is active, or on the next OnEnable otherwise.
                if (_iconId != value)
                {
                    _iconId = value;
                    start_load();
                }
            }
        }
        
        [AssetPtr(typeof(Sprite))]
        public AssetPtr image = new AssetPtr();

        [System.NonSerialized]
        private string _iconId;
        public enum Source
        {
            Static,
            Dynamic,
        }

        public Source source;

        private Coroutine      _proc;
        private IImage  _renderer;

        protected override void Awake()
        {
            base.Awake();
            // The pointer seeds the id only when nothing has set it yet. The field is written
            // directly, so no load starts here; OnEnable, which Unity runs after Awake, starts it.
            if (!string.IsNullOrEmpty(_iconId) || image == null || string.IsNullOrEmpty(image.file))
                return;
            _iconId = FileTools.GetFileName(image.file);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!Application.isPlaying)
            {
                _renderer = GetComponent<IImage>();
            }

            // The renderer is cached after the first lookup, but in edit mode it is fetched again
            // on every enable.
            if (_renderer == null) _renderer = GetComponent<IImage>();

            start_load();
        }

        private void start_load()
        {
            if (!isActiveAndEnabled) return;
            // Stopping the earlier coroutine first keeps at most one load running, so an older,
            // slower load cannot overwrite a newer icon.
            remove_loader();
            if (!string.IsNullOrEmpty(this._iconId))
            {
                _proc = StartCoroutine(load_process());
            }
            else
            {
                // An empty id only hides the renderer and leaves its current sprite in place.
                if (_renderer != null)
                {
                    _renderer.enabled = false;
                }
                else Debug.LogError(base.transform.GetFullPath() + " has not renderer", gameObject);
            }
        }


        private IEnumerator load_process()
        {
            if (!isActiveAndEnabled) yield break;
            if (!this._iconId.FindSprite(out var url))
            {
                GlobalLogger.Error(transform.GetFullPath() + ".iconId " + _iconId + " lost", gameObject);
                _renderer.enabled = false;
                yield break;
            }

            if (_renderer == null) yield break;
            IAssetTask<Sprite> loader = AssetUtils.Load<Sprite>(url, AssetLife.SceneLife);
            // Disabling a component does not stop its coroutines, so the loop checks
            // isActiveAndEnabled every frame and drops the load rather than write into a disabled
            // renderer.
            while (!loader.isDone)
            {
                if (!isActiveAndEnabled) yield break;
                yield return null;
            }

            if (!isActiveAndEnabled) yield break;
            // If the loaded asset is null, the renderer is still enabled with no sprite, and only
            // an error is logged.
            _renderer.sprite = loader.asset;
            _renderer.enabled = true;
            if (!loader.asset) Debug.LogError(url + " load fail");
        }


        private void remove_loader()
        {
            if (_proc != null) StopCoroutine(_proc);

            _proc = null;
        }

        private void clear_renderer()
        {
            if (_renderer != null)
            {
                _renderer.enabled = false;
                _renderer.sprite = null;
            }
        }

        protected override void OnDisable()
        {
            // The coroutine is not stopped here. The next OnEnable stops it through start_load
            // before it loads again.
            clear_renderer();
            base.OnDisable();
        }

        protected override void OnDestroy()
        {
            remove_loader();
            clear_renderer();
            base.OnDestroy();
        }

        string IUIElement.name => base.name;
        Transform IUIElement.transform => base.transform;

        public void SetValue(string val)
        {
            // This goes through the icon setter, so assigning an unchanged value does not reload.
            icon = val;
        }

        public string GetValue()
        {
            return _iconId;
        }
    }
}
