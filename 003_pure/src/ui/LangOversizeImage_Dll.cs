/*
 * Shows a localized oversize sprite set on the required sibling OversizeImage_Dll, chosen by a
 * string icon id. The id comes from the icon setter, from SetValue, or in Awake from the file name
 * of the serialized image pointer. Each id change made while the component is active, and each
 * OnEnable, goes through start_load, which stops any running load coroutine before it starts a new
 * one. The coroutine resolves the id with FindOversize, loads a ScriptableObject, and casts it to
 * OversizeSprite_Dll. If the cast succeeds, the set is assigned and the renderer is shown;
 * otherwise the renderer is hidden. Disabling hides the renderer and clears its sprites, and
 * destroying also stops the coroutine.
 */
using pure.assetdb;
using pure.lang;
using pure.refactor;
using pure.utils.debug;
using pure.utils.fileTools;
using pure.utils.memory;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace pure.ui
{
    [RequireComponent(typeof(OversizeImage_Dll))]
    public abstract class LangOversizeImage_Dll : UIBehaviour, IUIElement, IValueField<string>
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
        
        [AssetPtr(typeof(OversizeSprite_Dll))]
        public AssetPtr image = new AssetPtr();

        [System.NonSerialized]
        private string _iconId;
        public enum Source
        {
            Static,
            Dynamic,
        }

        public Source source;

        private Coroutine        _proc;
        private OversizeImage_Dll _renderer;

        protected override void Awake()
        {
            base.Awake();
            // The pointer seeds the id only when nothing has set it yet. The field is written
            // directly, so the load starts later, in OnEnable.
            if (!string.IsNullOrEmpty(_iconId) || image == null || string.IsNullOrEmpty(image.file))
                return;

            _iconId = FileTools.GetFileName(image.file);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!Application.isPlaying)
            {
                _renderer = GetComponent<OversizeImage_Dll>();
            }

            // The renderer is cached after the first lookup, but in edit mode it is fetched again
            // on every enable.
            if (_renderer == null) _renderer = GetComponent<OversizeImage_Dll>();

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
                // An empty id only hides the renderer and leaves its current sprites in place.
                if (_renderer != null)
                {
                    _renderer.enabled = false;
                }
                else Debug.LogError(base.transform.GetFullPath()+ " has no renderer ", gameObject);
            }
        }


        private IEnumerator load_process()
        {
            if (!isActiveAndEnabled) yield break;
            if (!this._iconId.FindOversize(out var url))
            {
                GlobalLogger.Error(transform.GetFullPath() + " not find lang image  at " + _iconId + " ", gameObject);
                _renderer.enabled = false;
                yield break;
            }

            if (_renderer == null) yield break;
            // The asset is loaded as a ScriptableObject and checked for the OversizeSprite_Dll
            // type only after loading.
            IAssetTask<ScriptableObject> loader = AssetUtils.Load<ScriptableObject>(url, AssetLife.SceneLife);
            while (!loader.isDone)
            {
                // Disabling a component does not stop its coroutines, so the loop checks
                // isActiveAndEnabled every frame and drops the load rather than write into a
                // disabled renderer.
                if (!isActiveAndEnabled) yield break;
                yield return null;
            }

            if (!isActiveAndEnabled) yield break;
            OversizeSprite_Dll sprites = loader.asset as OversizeSprite_Dll;
            // A missing asset and an asset of another type both make the cast return null, and
            // both end with a hidden renderer and a logged error.
            if (sprites)
            {
                _renderer.sprites = sprites;
                _renderer.enabled = true;
            }
            else
            {
                _renderer.enabled = false;
                Debug.LogError(url + " not loaded");
            }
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
                _renderer.sprites = null;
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
