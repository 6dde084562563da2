/*
 * Base for behaviours that are ticked by the nearest SceneTicker_Dll in their parent chain.
 * Enabling registers with that ticker and disabling unregisters, both only in play mode.
 * Subclasses override Tick.
 */
using pure.scene;
using pure.ticker;
using UnityEngine;

namespace game.mono.mono
{
    public abstract class TickableMono : MonoBehaviour, ITicker
    {
        private SimpleTicker_Dll _manager;

        protected virtual void OnEnable()
        {
            AddToManager();
        }

        public virtual void Tick(double now)
        {
        }

        protected virtual void OnDisable()
        {
            RemoveFromManager();
        }

        protected void AddToManager()
        {
            if (Application.isPlaying)
            {
                // The ticker is looked up once and cached until removal.
                if (!_manager)
                {
                    _manager = GetComponentInParent<SceneTicker_Dll>();
                }

                if (_manager)
                {
                    _manager.Add(this);
                }
            }
        }

        protected void RemoveFromManager()
        {
            if (Application.isPlaying)
            {
                if (_manager)
                {
                    _manager.Remove(this);
                }

                // Clearing the cache makes the next enable search again, so a ticker under a new
                // parent is found.
                _manager = null;
            }
        }

        protected virtual void OnDestroy()
        {
        }
    }
}
