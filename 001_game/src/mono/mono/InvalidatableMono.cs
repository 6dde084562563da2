/*
 * Records what changed on a scene component and redraws it through the UI rebuild queue.
 * Invalidate adds a flag and registers the component with UIRebuilder at most once until the next
 * rebuild. OnRebuild then calls Draw, which reads the flags through IsInvalidate, and clears them
 * afterwards whether Draw returns or throws. DrawNow draws at once by the same steps.
 */
using pure.ui;
using pure.utils.task;
using UnityEngine;

namespace game.mono.mono
{
    /// <summary>
    /// A scene component that redraws by invalidation, as UI widgets do: Invalidate records what
    /// changed and queues one rebuild, and Draw then sees the changes through IsInvalidate.
    /// </summary>
    public abstract class InvalidatableMono : MonoBehaviour, IUIRebuildElement
    {
        private InvalidateCache _valid;
        private bool _dirtyRegister;
        protected bool validateUpdating;

        public void Invalidate(InvalidateType val)
        {
            Invalidate(val, true);
        }

        protected void Invalidate(InvalidateType val, bool callLater)
        {
            if (!isActiveAndEnabled)
            {
                return;
            }
            _valid.Add(val);
            // validateUpdating stops registration while Draw runs, and _dirtyRegister keeps
            // repeated calls to one queued rebuild; for example, three calls in a frame give one
            // OnRebuild.
            if (callLater && !validateUpdating && !_dirtyRegister)
            {
                _dirtyRegister = true;
                UIRebuilder.MarkDirtyForRebuild(this);
            }
        }

        protected bool IsInvalidate(InvalidateType property)
        {
            return _valid.Contains(property);
        }

        protected abstract void Draw();

        void IUIRebuildElement.OnRebuild()
        {
            try
            {
                validateUpdating = true;
                // Unity's null check means a destroyed component is not drawn, yet its flags are
                // still cleared below.
                if (this)
                {
                    Draw();
                }
            }
            catch (System.Exception e)
            {
                Debug.LogException(e, this);
            }
            finally
            {
                validateUpdating = false;
                _dirtyRegister = false;
                _valid.Clear();
            }
        }

        /// <summary>
        /// Draws at once what is recorded, outside the rebuild queue.
        /// </summary>
        public void DrawNow()
        {
            if (validateUpdating)
            {
                return;
            }
            try
            {
                validateUpdating = true;
                Draw();
            }
            finally
            {
                // _dirtyRegister stays set, so a rebuild already queued still runs, and by then
                // these flags are cleared.
                validateUpdating = false;
                _valid.Clear();
            }
        }

        protected virtual void OnEnable()
        {
            _dirtyRegister = false;
        }
    }
}
