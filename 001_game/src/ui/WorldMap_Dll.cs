/*
 * World map view that forwards a long seed value to a MultiBlurMask_Dll and scrolls a
 * ScrollRect_Dll to one of the mask's filters by index. The seed property and GetValue return 0
 * when no mask is assigned.
 */
using pure.ui;
using UnityEngine;
using UnityEngine.EventSystems;

namespace game.ui
{
    public abstract class WorldMap_Dll : UIBehaviour, IValueField<long>
    {
        [SerializeField]
        private ScrollRect_Dll _scroll;
        public MultiBlurMask_Dll mask;
        /// <summary>
        /// Reads return 0 without a mask, and writes are silently dropped.
        /// </summary>
        public long seed
        {
            get
            {
                if (!this.mask)
                {
                    return 0L;
                }
                return this.mask.seed;
            }
            set
            {
                if (this.mask)
                {
                    this.mask.seed = value;
                }
            }
        }
        /// <summary>
        /// Falls back to a ScrollRect_Dll on the same GameObject when none was assigned in the
        /// inspector.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            if (!this._scroll)
            {
                this._scroll = GetComponent<ScrollRect_Dll>();
            }
        }
        /// <summary>
        /// Writes the mask directly, so mask must be assigned.
        /// </summary>
        public virtual void SetValue(long val)
        {
            mask.seed = val;
        }

        /// <summary>
        /// Indexes outside 0 to filters.Length minus 1, or a missing mask or scroll, do nothing.
        /// For example, with 4 filters, index 3 scrolls to the last filter's RectTransform and
        /// index 4 is ignored.
        /// </summary>
        public void ScrollTo(int placeIndex)
        {
            if (this.mask && this._scroll && placeIndex >= 0 && placeIndex < mask.filters.Length)
            {
                var filter = mask.filters[placeIndex];
                this._scroll.ScrollTo(filter.GetComponent<RectTransform>());
            }
        }
        public virtual long GetValue()
        {
            if (!this.mask)
            {
                return 0;
            }
            return this.mask.seed;
        }
    }
}
