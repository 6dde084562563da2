/*
 * Base for UI elements that redraw lazily. Callers mark parts of the element invalid, and the
 * flags collect in an InvalidateCache. The element registers once with UIRebuilder, which later
 * calls OnRebuild to run the subclass's Draw and clear the flags. validateUpdating is true while
 * Draw runs; during that time a deferred invalidation is logged as a loop instead of
 * re-registering. Enabling creates a drawing container RectTransform as the first child if none is
 * serialized. Disabling or destroying empties that container and stops coroutines.
 */
using System;
using System.Text;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;
using UnityEngine.EventSystems;

namespace pure.ui
{
    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public abstract class UICore : UIBehaviour, IUIElement, IUIRebuildElement
    {
        public GameObject prefab;

        string IUIElement.name
        {
            get { return name; }
        }

        Transform IUIElement.transform
        {
            get { return transform; }
        }

        /// <summary>
        /// True while this element is queued with UIRebuilder, so that repeated invalidations
        /// register it only once per rebuild.
        /// </summary>
        private bool _dirtyRegister;
        /// <summary>
        /// Accumulates invalidated flags until a draw clears them.
        /// </summary>
        private InvalidateCache _valid;

        [SerializeField]
        private RectTransform _rectTransform;

        /// <summary>
        /// True during Draw. It suppresses size-change invalidation and rejects deferred
        /// invalidation made from inside Draw.
        /// </summary>
        protected bool validateUpdating;

        #region public

        public RectTransform rectTransform => _rectTransform;

        #endregion

        #region inherit

        protected override void OnEnable()
        {
            base.OnEnable();
            // Reset on enable so that the next Invalidate queues a rebuild again.
            _dirtyRegister = false;
            //prepared for drawing
            if (!_rectTransform)
            {
                // Creates the child container that Draw and ClearChildren work in. Sibling index 0
                // puts it before any other children.
                _rectTransform = UIUtiltiy.GetUIContainer(HideFlags.None);
                _rectTransform.SetParent(transform, false);
                _rectTransform.SetSiblingIndex(0);
            }

            _rectTransform.hideFlags = HideFlags.None;
            Invalidate();
        }

        #endregion

        #region rule

        public void Invalidate(InvalidateType val)
        {
            Invalidate(val, true);
        }

        protected void Invalidate()
        {
            Invalidate(InvalidateType.All);
        }

        protected void Invalidate(bool callLater)
        {
            Invalidate(InvalidateType.All, callLater);
        }

        protected void Invalidate(InvalidateType val, bool callLater)
        {
            // Inactive or disabled elements ignore invalidation. OnEnable invalidates everything
            // again when they come back.
            if (!isActiveAndEnabled)
            {
                return;
            }

            // Flags are recorded even when callLater is false, so the next scheduled or direct
            // draw still sees them.
            _valid.Add(val);
            //if it's draw caller
            if (callLater)
            {
                // The flag added above is wiped by the clear that runs after Draw, so it does not
                // cause another rebuild.
                if (validateUpdating)
                {
                    Debug.LogError(
                        $"{this} {transform.GetFullPath()}.invalidate({val} enter dead loop)", this);
                    return;
                }

                //mark localValidator dirty
                mark_dirty();
            }
        }

        protected bool IsInvalidate(InvalidateType property)
        {
            return _valid.Contains(property);
        }

        protected bool IsInvalidate(InvalidateType property, InvalidateType args)
        {
            return _valid.Contains(property, args);
        }

        /// <summary>
        /// This function is called when the RectTransform dimensions change.        
        /// </summary>
        protected sealed override void OnRectTransformDimensionsChange()
        {
            // Size changes caused by Draw itself are ignored, so drawing does not invalidate
            // itself.
            if (validateUpdating)
            {
                return;
            }

            Invalidate(InvalidateType.Size);
            OnDimensionChange();
        }

        protected virtual void OnDimensionChange()
        {
        }

        #endregion

        #region draw

        /// <summary>
        /// UIRebuilder calls this for a queued element. Exceptions from Draw are logged. The
        /// finally block always releases the guard, allows re-registration and clears the flags, so
        /// a throwing Draw does not leave the element stuck.
        /// </summary>
        void IUIRebuildElement.OnRebuild()
        {
            try
            {
                validateUpdating = true;
                Draw();
            }
            catch (Exception e)
            {
                Debug.Log($"{transform.GetFullPath()}: {e}", this);
            }
            finally
            {
                validateUpdating = false;
                _dirtyRegister = false;
                clear_validator();
            }
        }

        private void mark_dirty()
        {
            // The first dirty mark registers the element; later marks before the rebuild are
            // absorbed.
            if (!_dirtyRegister)
            {
                _dirtyRegister = true;
                UIRebuilder.MarkDirtyForRebuild(this);
            }
        }

        private void clear_validator()
        {
            _valid.Clear();
        }

        protected abstract void Draw();

        /// <summary>
        /// Draw Now.
        /// if validateUpdating is true, nothing happens.
        /// else call Draw directly, ignore mark_dirty.
        /// </summary>
        public void DrawNow()
        {
            // A nested DrawNow made from inside Draw returns at once.
            if (validateUpdating)
            {
                return;
            }

            try
            {
                validateUpdating = true;
                // When the element is inactive or has no container, Draw is skipped, but the flags
                // are still cleared in finally.
                if (isActiveAndEnabled && _rectTransform)
                {
                    Draw();
                }
            }
            finally
            {
                validateUpdating = false;
                clear_validator();
            }
        }

        #endregion

        protected virtual void DrawStyle()
        {
            ClearChildren();
            // Fills the container with an instance of prefab after removing its old content.
            UIUtiltiy.Instantiate(prefab, _rectTransform, true);
        }

        /// <summary>
        /// Empty UI
        /// </summary>
        private void empty_ui()
        {
            ClearChildren();
            StopAllCoroutines();
        }

        protected virtual void ClearChildren()
        {
            if (_rectTransform)
            {
                _rectTransform.RemoveAllChildren();
            }
        }

        #region Unity Event

        protected override void OnDisable()
        {
            MemoryResourcePrint.PrintUnloadingElement($"{name}{this} on_disable", this);
            empty_ui();
            base.OnDisable();
        }

        protected override void OnDestroy()
        {
            MemoryResourcePrint.PrintUnloadingElement($"{name}{this} on_destory", this);
            empty_ui();
            base.OnDestroy();
        }

        #endregion

        public void PrintHierachy(string prefix)
        {
            var builder = new StringBuilder();
            builder.AppendLine("-" + prefix);
            var t = rectTransform;
            // Walks from the container up through parents that carry a RectTransform, one name per
            // line. The loop ends at the first parent without one.
            while (t && t != null)
            {
                builder.AppendLine(t.name + "=>");

                t = t.parent ? t.parent.GetComponent<RectTransform>() : null;
            }

            Debug.Log(builder);
        }
    }
}
