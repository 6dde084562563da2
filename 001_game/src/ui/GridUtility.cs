using UnityEngine;

namespace game.ui
{
    public static class GridUtility
    {
        /// <summary>
        /// Flow layout for a nested grid: the items go left to right, each at the size of its
        /// rendered cell (or columnWidth x rowHeight without one), and wrap when the row would pass
        /// layout.size columns; a row is as high as its highest item. Rects start at the margin,
        /// y growing downward.
        /// </summary>
        public static Rect[] Nest(GridLayoutAlign_Dll layout, IDataPane pane)
        {
            var count = pane.length;
            var ret = new Rect[count];
            var limit = layout.margin.x + layout.size * layout.columnWidth + (layout.size - 1) * layout.itemInterval.x;
            float x = layout.margin.x, y = layout.margin.y, rowHeight = 0;
            for (var i = 0; i < count; i++)
            {
                var size = new Vector2(layout.columnWidth, layout.rowHeight);
                if (pane.GetItemAt(i) is Component c && c != null && c.transform is RectTransform rt)
                {
                    size = rt.rect.size;
                }
                if (x > layout.margin.x && x + size.x > limit + 0.001f)
                {
                    x = layout.margin.x;
                    y += rowHeight + layout.itemInterval.y;
                    rowHeight = 0;
                }
                ret[i] = new Rect(x, y, size.x, size.y);
                x += size.x + layout.itemInterval.x;
                rowHeight = Mathf.Max(rowHeight, size.y);
            }
            return ret;
        }
    }
}
