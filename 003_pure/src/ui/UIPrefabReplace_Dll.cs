/*
 * Shows one prefab from skinList as a child named content, chosen by skinIndex. Setting the index
 * directly or through IValueField<int> swaps the instance. A _dirty flag limits rebuilding: it
 * starts true so that Awake or OnEnable builds once, and the setter raises it again on a change.
 * The old instance is handed back to GameObjectPool and destroyed before a new one is taken from
 * the pool.
 */
using System.Collections;
using pure.utils.debug;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.EventSystems;

namespace pure.ui
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public abstract class UIPrefabReplace_Dll : UIBehaviour, IUIElement, IValueField<int>
    {
        public GameObject[] skinList;

        [SerializeField]
        private int _skinIndex;

        public int skinIndex
        {
            get => _skinIndex;
            set
            {
                if (_skinIndex != value)
                {
                    _dirty = true;
                    _skinIndex = value;
                    draw();
                }
            }
        }

        private GameObject _instance;
        string IUIElement.name { get { return name; } }
        Transform IUIElement.transform { get { return transform; } }
        GameObject current
        {
            get
            {
                if (skinList == null)
                {
                    return null;
                }

                // A missing list or an out-of-range index yields null. draw reports that as a
                // warning and shows nothing.
                if (_skinIndex < 0 || _skinIndex >= skinList.Length)
                {
                    return null;
                }

                return skinList[_skinIndex];
            }
            
        }
        private bool _dirty = true;
        protected override void Awake()
        {
            draw();
        }

        protected override void OnEnable()
        {
            draw();
        }

        private void draw()
        {
            if (_dirty)
            {
                // The flag is cleared before the null check, so a missing skin is warned about
                // once until the index changes.
                _dirty = false;
                if (_instance)
                {
                    GameObjectPool.Back(_instance);
                    DestroyImmediate(_instance);
                }

                var c = current;
                if (!c)
                {
                    GlobalLogger.Warn($"[{transform.GetFullPath()}]{this}.skin is null");
                    return;
                }

                _instance = GameObjectPool.Get(c, LifeMode.SceneLife);
                // These hide flags keep the pooled instance out of saved scenes and builds.
                _instance.hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;
                _instance.transform.SetParent(transform, false);
                _instance.name = "content";
                _instance.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                GameObjectUtils.SetActive(_instance, true);
            }
        }

        void IValueField<int>.SetValue(int val)
        {
            skinIndex = val;
        }

        int IValueField<int>.GetValue()
        {
            return _skinIndex;
        }

        /// <summary>
        /// Waits one frame, then forces a rebuild whatever the state of _dirty.
        /// </summary>
        private IEnumerator delay_rebuild()
        {
            yield return null;
            _dirty = true;
            draw();
        }
    }
}
