/*
 * Lays items out in a single row or a single column and sizes them so they evenly fill the
 * attached RectTransform's width (row-first) or height (otherwise), with itemInterval gaps between
 * them. SetDirty recomputes the shared _cellSize from the pane's item count and the current rect.
 * CalcColumnRow gives each index its column or row. Position then offsets each item by cells plus
 * gaps and stretches it along the layout axis. _cellSize starts at zero, so SetDirty has to run
 * before Position for items to get a real size. Content size is not supported, and every item
 * counts as visible.
 */
using System;
using game.ui;
using pure.ui;
using UnityEngine;

namespace dorlabex.UI
{
    /// <summary>
    /// 对排布 - 根据父容器的宽/高平均分配一行/列
    /// </summary> 
    [ExecuteInEditMode]
    public class GridLayout_AverageExtra : GridLayoutCore
    {
        private int size = 1;
        public GridPositionPolicy policy = GridPositionPolicy.RowFirst; // 排布方式
        public Vector2 itemInterval = Vector2.zero; // 间距

        private Vector2 _cellSize = new Vector2(0, 0);
        private RectTransform _rectTransform;

        /// <summary>
        /// Maps a flat index to a cell. In row-first mode index 3 becomes column 3, row 0;
        /// otherwise it becomes row 3, column 0.
        /// </summary>
        private static void CalcItemRowColumn(GridLayout_AverageExtra layout, int index, out int col, out int row)
        {
            if (layout.policy == GridPositionPolicy.RowFirst)
            {
                col = index;
                row = 0;
            }
            else
            {
                col = 0;
                row = index;
            }
        }

        /// <summary>
        /// OnEnable is called when the object becomes enabled and active
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            // Cached here because calc_cell_size reads its rect, so the cell size can only be
            // computed after enable.
            _rectTransform = GetComponent<RectTransform>();
        }

        /// <summary>
        /// 计算列表中的每一格的大小，子Item保持该大小即可在父容器中铺满
        /// </summary>
        /// <param name="cellSize"></param>
        private void calc_cell_size(ref Vector2 cellSize)
        {
            // Every item shares one line, so the item count sets the divisions on the layout axis
            // and the other axis gets a single full-size cell.
            int count = pane.length;
            int totalC, totalR;
            if (policy == GridPositionPolicy.RowFirst)
            {
                totalC = count;
                totalR = 1;
            }
            else
            {
                totalC = 1;
                totalR = count;
            }
            var rt = _rectTransform.rect;
            // Gaps come off the total before dividing. For example, width 300 with 3 items and
            // itemInterval.x 10 gives (300 - 2 * 10) / 3 = 93.33 per cell, while the height stays
            // the whole rect height.
            cellSize = new Vector2((rt.width - ((totalC - 1) * itemInterval.x)) / totalC, (rt.height - ((totalR - 1) * itemInterval.y)) / totalR);
        }
 
        /// <summary>
        /// 定位item位置
        /// </summary>
        /// <param name="item"></param>
        public override void Position(ISelectableItem item)
        {
            // Without a pane the item is left where it is.
            if (pane == null)
            {
                return;
            }
            int col = item.column;
            int row = item.row;
            // Each step adds one cell and one gap; y grows downward as negative values. For
            // example, column 2 with a cell width of 93.33 and a gap of 10 lands at x = 186.67 +
            // 20 = 206.67.
            Vector2 movePos = new Vector2(col * _cellSize.x + (col > 0 ? col : 0) * itemInterval.x, (-row) * _cellSize.y - (row > 0 ? row : 0) * itemInterval.y);

            var itemBase = item as SelectableItemBase;
            if (itemBase != null)
            {
                var itemRt = itemBase.GetComponent<RectTransform>();
                // Only the layout-axis size comes from the grid. The item keeps its own size on
                // the other axis, written into _cellSize, so the shared field ends up holding the
                // last positioned item's cross size.
                if (policy == GridPositionPolicy.RowFirst)
                {
                    _cellSize.y = itemRt.sizeDelta.y;
                }
                else
                {
                    _cellSize.x = itemRt.sizeDelta.x;
                }
                itemRt.sizeDelta = _cellSize;
            }

            item.MoveTo(movePos);
        }

        public override void CalcColumnRow(ISelectableItem item, int index)
        {
            int col, row;
            CalcItemRowColumn(this, index, out col, out row);
            item.row = row;
            item.column = col;
        }

        /// <summary>
        /// 计算内容大小
        /// </summary>
        /// <param name="v"></param>
        /// <param name="c"></param>
        /// <param name="output"></param>
        public override void CalcContentSize(Rect v, bool c, ref Vector2 output)
        {
            throw new Exception("Not Supported");
        }

        /// <summary>
        /// 计算Item是否可视
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <param name="renderRect"></param>
        /// <param name="clipping"></param>
        /// <returns></returns>
        public override bool CalcItemVisible(object data, int index, Rect renderRect, bool clipping)
        {
            return true;
        }

        /// <summary>
        /// 获取Item位置
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override Rect CalcItemPos(int index)
        {
            // The returned width and height are the cached cell size from the most recent
            // SetDirty.
            int col, row;
            CalcItemRowColumn(this, index, out col, out row);
            return new Rect(col * _cellSize.x + (col - 1) * itemInterval.x, row * _cellSize.y + (row - 1) * itemInterval.y, _cellSize.x, _cellSize.y);
        }

        public override void SetDirty()
        {
            // The size is recomputed before the base call, so anything the base refresh triggers
            // sees the cell size for the current count and rect.
            calc_cell_size(ref _cellSize);
            base.SetDirty();
        }

    }
}
