/*
 * Plays a pooled effect prefab inside a hidden container child for a set time. The container is
 * created on demand as the first child. Play can move this object to a target, returns any running
 * instance to the pool, and starts a coroutine. The coroutine takes a fresh instance, waits for
 * duration in unscaled time, returns the instance, clears playing and can deactivate the object.
 * Disabling returns the instance and stops the coroutine.
 */
using System.Collections;
using pure.ui;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.EventSystems;

namespace game.ui
{
    //播放特效行为 part-time-job
    
    [ExecuteInEditMode]
    public abstract class UIEffect_Dll : UIBehaviour, IUIElement, IUIEffect
    {
        /// <summary>
        /// With a value of 0 or less the effect keeps playing until Play runs again or the object
        /// is disabled.
        /// </summary>
        public float duration = 1f;
        
        public GameObject prefab;
        
        public bool playOnAwake;

        public bool disableOnComplete;
     
        
        #region impl IUIEffect

        public bool playing { get; private set; }
       
        #endregion

        #region Impl MonoBehaviour

        private GameObject _fx;

        protected override void Awake()
        {
            init_effect_container();
            
            playing = false;
        }

        /// <summary>
        /// Created with HideInHierarchy and placed first among the children, so it is drawn behind
        /// the other UI children.
        /// </summary>
        [SerializeField] private RectTransform _container;
        
        private void init_effect_container()
        {
            if (!_container)
            {
                //scale like a Address
                _container = UIUtiltiy.GetUIContainer(HideFlags.HideInHierarchy);
                _container.SetParent(transform, false);
                _container.SetSiblingIndex(0);
            }
        }

        /// <summary>
        /// Checks playOnAwake on every enable, not only the first, so a re-enabled effect starts
        /// again.
        /// </summary>
        protected override void  OnEnable()
        {
            if (!_container)
            {
                //scale like a Address
                _container = UIUtiltiy.GetUIContainer(HideFlags.HideInHierarchy);
                _container.SetParent(transform, false);
                _container.SetSiblingIndex(0);
            }
            
            playing = false;
         
            if(playOnAwake)
            {
                Play();
            }
        }

        #endregion

        #region impl LuaUI

        public void Play()
        {
            Play(null);
        }

        /// <summary>
        /// Only works while the object is active and a prefab is set. SelectableItemBase is checked
        /// before Component; any other target, or null, leaves the position unchanged.
        /// </summary>
        public void Play(object pos)
        {
            if (isActiveAndEnabled && prefab)
            {
                if (pos is SelectableItemBase)
                {
                    transform.position = ((SelectableItemBase) pos).GetTransform().position;
                }else if(pos is Component)
                {
                    transform.position = ((Component) pos).transform.position;
                }

                playing = true;
                // Stopping the old coroutine and returning its instance first keeps at most one
                // instance alive at a time.
                StopAllCoroutines();
                if (_fx)
                {
                    GameObjectPool.Back(_fx);
                    _fx = null;
                }
                StartCoroutine(play_fx());
            }
        }

        private IEnumerator play_fx()
        {
            _fx = GameObjectPool.Get(prefab);
            
            _fx.transform.SetParent(_container, false);
            _fx.transform.localPosition = Vector3.zero;
            _fx.SetActive(true);
            // Unscaled time keeps the timer running when Time.timeScale is 0.
            float start = Time.unscaledTime;
            while (true)
            {
                if (duration > 0 && Time.unscaledTime - start > duration)
                {
                    break;
                }

                yield return null;
            }
           
            GameObjectPool.Back(_fx);
            _fx = null;
            
            playing = false;
            
            // Deactivating triggers OnDisable, which finds _fx already null.
            if (disableOnComplete)
            {
                GameObjectUtils.SetActive(gameObject, false);
            }
        }


        #endregion

        #region impl Monobehaviour

        protected override void OnDisable()
        {
            if (_fx)
            {
                GameObjectPool.Back(_fx);
                _fx = null;
            }
            
            StopAllCoroutines();
            
            base.OnDisable();
        }
        #endregion
        
        #region IUIElement

        string IUIElement.name => name;
        Transform IUIElement.transform => transform;
        #endregion
    }
}
