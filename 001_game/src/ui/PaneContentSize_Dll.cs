/*
 * Sizes its own RectTransform to the content size that a GridLayoutCore reports, and reports the
 * same size as its min and preferred layout size. Unity's layout rebuild calls the
 * CalculateLayoutInput methods and then SetLayoutHorizontal before SetLayoutVertical; each asks
 * the grid for its size on that axis, with a floor of 10. The grid's onLayoutDirty event, child
 * changes and enabling all queue a rebuild, and disabling releases the driven size.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace game.ui
{
    /// <summary>
    /// 根据GridLayoutCore的结果设置item尺寸
    /// </summary>
    public abstract class PaneContentSize_Dll : UIBehaviour, ILayoutElement, ILayoutSelfController, ILayoutController
    {
        Vector2 _preferSize = Vector2.zero;
        DrivenRectTransformTracker _tracker;
        RectTransform _rect;

        private RectTransform rectTransform
        {
            get
            {
                if (!this._rect) this._rect = GetComponent<RectTransform>();
                return this._rect;
            }
        }

        public float minWidth => this._preferSize.x;
        public float preferredWidth => this._preferSize.x;
        /// <summary>
        /// -1 tells the layout system to ignore flexible size on this axis.
        /// </summary>
        public float flexibleWidth => -1;
        public float minHeight => this._preferSize.y;
        public float preferredHeight => this._preferSize.y;
        public float flexibleHeight => -1;
        public int layoutPriority => 0;
        public GridLayoutCore layout;

        protected override void OnEnable()
        {
            base.OnEnable();
            this.SetDirty();
            if (this.layout)
            {
                // Removing first keeps a repeated enable from subscribing twice.
                this.layout.onLayoutDirty -= this.SetDirty;
                this.layout.onLayoutDirty += this.SetDirty;
            }
        }

        public void CalculateLayoutInputHorizontal()
        {
            this.caculate_layout_size(0);
        }

        public void CalculateLayoutInputVertical()
        {
            this.caculate_layout_size(1);
        }

        protected virtual void OnTransformChildrenChanged()
        {
            this.SetDirty();
        }

        private void caculate_layout_size(int axis)
        {
            if (!this.layout)
            {
                // Without a layout the axis falls back to 10.
                this._preferSize[axis] = 10;
                return;
            }
            Vector2 size = Vector2.zero;
            this.layout.CalcContentSize(Rect.zero, false, ref size);
            // The content size is taken on the requested axis and is never less than 10.
            this._preferSize[axis] = Mathf.Max(size[axis], 10);
        }

        private void HandleSelfFittingAlongAxis(int axis)
        {
            // Marks this axis's size as driven so it is locked in the inspector, then applies the
            // preferred size against the current anchors.
            this._tracker.Add(this, this.rectTransform, axis == 0 ? DrivenTransformProperties.SizeDeltaX : DrivenTransformProperties.SizeDeltaY);
            this.rectTransform.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, this._preferSize[axis]);
        }

        public void SetLayoutHorizontal()
        {
            // The tracker is cleared only in the horizontal pass, which runs before the vertical
            // one, so the drives for both axes remain.
            this._tracker.Clear();
            this.caculate_layout_size(0);
            this.HandleSelfFittingAlongAxis(0);
        }

        public void SetLayoutVertical()
        {
            this.caculate_layout_size(1);
            this.HandleSelfFittingAlongAxis(1);
        }

        protected override void OnDisable()
        {
            if (this.layout) this.layout.onLayoutDirty -= this.SetDirty;
            this._tracker.Clear();
            // Queues a rebuild so the layout is recomputed without this element driving its size.
            LayoutRebuilder.MarkLayoutForRebuild(this.rectTransform);
            base.OnDisable();
        }

        protected void SetDirty()
        {
            if (this.IsActive())
            {
                // Marking for rebuild while a layout rebuild is running is deferred one frame by
                // the coroutine.
                if (!CanvasUpdateRegistry.IsRebuildingLayout())
                    LayoutRebuilder.MarkLayoutForRebuild(this.rectTransform);
                else
                    this.StartCoroutine(DelayedSetDirty(this.rectTransform));
            }
        }

        private static IEnumerator DelayedSetDirty(RectTransform rect)
        {
            yield return null;
            LayoutRebuilder.MarkLayoutForRebuild(rect);
        }
    }
}
