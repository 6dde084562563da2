/*
 * Feeds a star count, a column limit and an active count to a child PStar_Dll. The setters only
 * raise invalidation flags, Size for layout and Data for the active count, and Draw later pushes
 * just the flagged parts. A style pass finds the child again and also invalidates Size and Data,
 * so a newly found child receives layout and value in the same Draw.
 */
using pure.utils.task;
using UnityEngine;

namespace pure.ui
{
    public abstract class UIStar_Dll : UICore, IValueField<int>, IValueField<int, int>
    {
        [SerializeField] private int _numStars = 10;

        [SerializeField] private int _maxColumn = 10;

        [SerializeField] private int _activeValue = 0;

        [System.NonSerialized] private PStar_Dll _stars = null;

        public int activeValue
        {
            get => _activeValue;
            set
            {
                if (_activeValue != value)
                {
                    _activeValue = value;
                    Invalidate(InvalidateType.Data);
                }
            }
        }

        public int numStars
        {
            get => _numStars;
            set
            {
                if (_numStars != value)
                {
                    _numStars = value;
                    Invalidate(InvalidateType.Size);
                }
            }
        }

        public int maxColumn
        {
            get => _maxColumn;
            set
            {
                if (_maxColumn != value)
                {
                    _maxColumn = value;
                    Invalidate(InvalidateType.Size);
                }
            }
        }

        /// <summary>
        /// The order matters: style must run first to find _stars, because draw_layout and
        /// draw_value do nothing while it is null.
        /// </summary>
        protected override void Draw()
        {
            if (IsInvalidate(InvalidateType.Style))
            {
                DrawStyle();
                Invalidate(InvalidateType.Size, false);
                Invalidate(InvalidateType.Data, false);
            }

            if (IsInvalidate(InvalidateType.Size))
            {
                draw_layout();
            }

            if (IsInvalidate(InvalidateType.Data))
            {
                draw_value();
            }
        }

        protected override void DrawStyle()
        {
            base.DrawStyle();
            _stars = GetComponentInChildren<PStar_Dll>();
        }

        private void draw_layout()
        {
            if (_stars != null)
            {
                _stars.maxColumn = _maxColumn;
                _stars.countStar = _numStars;
            }
        }

        void IValueField<int>.SetValue(int val)
        {
            activeValue = val;
        }

        int IValueField<int>.GetValue()
        {
            return activeValue;
        }

        /// <summary>
        /// key becomes the active count and val the total; for example SetValue(3, 5) shows 3 of 5
        /// stars.
        /// </summary>
        void IValueField<int, int>.SetValue(int key, int val)
        {
            numStars = val;
            activeValue = key;
        }

        /// <summary>
        /// key is not used; this returns the total star count, the partner of the val argument
        /// above.
        /// </summary>
        int IValueField<int, int>.GetValue(int key)
        {
            return numStars;
        }

        private void draw_value()
        {
            if (_stars != null)
                _stars.countActive = _activeValue;
        }
    }
}
