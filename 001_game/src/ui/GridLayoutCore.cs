/*
 * Abstract base for layouts that place and cull items for the IDataPane on the same object.
 * Subclasses compute item positions, content size and visibility, while SetDirty notifies whoever
 * assigned onLayoutDirty.
 */
using System;
using System.Collections.Generic;
using pure.ui;
using UnityEngine;
using UnityEngine.EventSystems;

namespace game.ui
{
    [RequireComponent(typeof (IDataPane))]
    public abstract class GridLayoutCore : UIBehaviour
    {
        public UIRendererBase.LayerPolicy layerPolicy;

        public Action onLayoutDirty;

        public abstract void Position(ISelectableItem item);

        public abstract void CalcColumnRow(ISelectableItem item, int index);

        public abstract void CalcContentSize(Rect viewport, bool clipping, ref Vector2 size);

        public abstract bool CalcItemVisible(object data, int index, Rect renderRect, bool clipping);

        public abstract Rect CalcItemPos(int index);

        public IDataPane pane { get; private set; }

        /// <summary>
        /// Subclasses may override these flags and UpdateDepth; the base reports false and does
        /// nothing.
        /// </summary>
        public virtual bool depthSensitive => false;
        public virtual bool forceReposition => false;

        protected override void OnEnable()
        {
            // The pane is fetched on first enable and kept afterwards.
            if (pane == null)
                pane = GetComponent<IDataPane>();
        }

        public virtual void UpdateDepth(IList<ISelectableItem> items)
        {
        }

        public virtual void SetDirty()
        {
            if (onLayoutDirty != null) onLayoutDirty();
        }
    }
}
