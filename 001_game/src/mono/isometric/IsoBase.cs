/*
 * Coalesces redraw requests. SetDirty starts at most one coroutine, which calls the overridable
 * Draw on the next frame, and DrawNow cancels that pending call and draws at once. Both paths log
 * any exception thrown by Draw and clear _delay afterwards, so later requests can be scheduled
 * again.
 */
using System;
using System.Collections;
using pure.utils.debug;
using UnityEngine;

namespace game.mono.isometric
{
    public abstract class IsoBase : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
            // Stopping the coroutines would leave _delay set, so it is cleared as well; otherwise
            // SetDirty would never schedule again after the object is re-enabled.
            StopAllCoroutines();
            _delay = null;
        }

        protected virtual void OnDestroy()
        {
        }

        private Coroutine _delay;

        protected void SetDirty()
        {
            if(isActiveAndEnabled && _delay == null)
            {
                _delay = StartCoroutine(internal_draw());
            }
        }

        private IEnumerator internal_draw()
        {
            yield return null;
            try
            {
                Draw();
            }
            catch(Exception exc)
            {
                GlobalLogger.Error(exc);
            }
            finally
            {
                _delay = null;
            }
        }

        public void DrawNow()
        {
            if(_delay != null)
            {
                StopCoroutine(_delay);
            }
            _delay = null;

            try
            {
                Draw();
            }
            catch(Exception exc)
            {
                GlobalLogger.Error(exc);
            }
            finally
            {
                _delay = null;
            }
        }

        protected virtual void Draw()
        {
        }

        protected virtual void OnValidate()
        {
        }
    }
}
