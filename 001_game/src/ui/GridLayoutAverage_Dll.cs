using UnityEngine;

namespace game.ui
{
    /// <summary>
    /// 均等垂直布局
    /// </summary>
    public abstract class GridLayoutAverage_Dll : GridLayoutCore
    {                                  
        /// <summary>
        /// 一行还是一列
        /// </summary>
        public int size = 5;

        /// <summary>
        /// 元素尺寸
        /// </summary>
        public float columnWidth;
        
        /// <summary>
        /// 元素尺寸
        /// </summary>
        public float rowHeight;
        
        /// <summary>
        /// 排序策略先列还是先行
        /// </summary>
        public GridPositionPolicy policy = GridPositionPolicy.RowFirst;

        /// <summary>
        /// 内容区域
        /// </summary>
        private RectTransform _rectTransoform;

        private static void CalcItemRowColumn(GridLayoutAverage_Dll pane, int index, out int col, out int row)
        {
            if (pane.policy == GridPositionPolicy.RowFirst)
            {
                col = index % pane.size;
                row = index / pane.size;
            }
            else
            {
                col = index / pane.size;
                row = index % pane.size;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Cached on enable, so Position needs the component enabled first.
            _rectTransoform = GetComponent<RectTransform>();//小技巧
        }

        /// <summary>
        /// 给物品计算位置- default
        /// </summary>
        public override void Position(ISelectableItem item)
        {
            // Position uses the row and column already stored on the item by CalcColumnRow.
            CalcRowFirst(item);
        }

        private void CalcRowFirst(ISelectableItem item)
        {
            var rest = pane.length % size; //末行剩余物品数
            // A full last row counts as size items, not 0.
            if (rest == 0) rest = size;
            var row = Mathf.CeilToInt(pane.length * 1f / size);

            // With 12 items and size 5, rest is 2 and there are 3 rows. Columns 0 and 1 hold 3
            // items and the others hold 2, and the last row holds 2 columns.
            // Column-first swaps the roles: row then counts columns and rest is the last column's item count.
            var rowNm = policy == GridPositionPolicy.RowFirst ? (item.column < rest ? row : row - 1) : (item.column == row - 1 ? rest : size);
            var colNm = policy == GridPositionPolicy.RowFirst ? (item.row == row - 1 ? rest : size) : (item.row < rest ? row : row - 1);

            //计算出外边框
            var rect = _rectTransoform.rect;
            // Leftover space is shared between gaps. Width 500, 5 columns of 80 gives (500-400)/4
            // = 25, so column c sits at c*105. A lone cell gets no gap, which also avoids dividing
            // by zero.
            Vector2 spare = new Vector2(colNm <= 1 ? 0 : (rect.width - colNm * columnWidth) / (colNm - 1),
                rowNm <= 1 ? 0 : (rect.height - rowNm * rowHeight) / (rowNm - 1));
            
            item.MoveTo(new Vector2(item.column * (columnWidth + spare.x), -item.row * (rowHeight + spare.y)));
        }

        /// <summary>
        /// 将元素下标转换为坐标
        /// </summary>
        public override void CalcColumnRow(ISelectableItem item, int index)
        {
            CalcItemRowColumn(this, index, out var col, out var row);
            item.row = row;
            item.column = col;
        }

        /// <summary>
        /// 计算内容区域
        /// </summary>
        public override void CalcContentSize(Rect v, bool c, ref Vector2 output)
        {
            // Not supported by this layout; callers must not request a content size.
            throw new System.Exception("Not Supported");
        }

        /// <summary>
        /// 判断可视性
        /// </summary>
        public override bool CalcItemVisible(object data, int index, Rect renderRect, bool clipping) 
        {
            // Every item counts as visible, and no clipping is done.
            return true;
        }


        /// <summary>
        /// 计算出当前下标对应的元素显示位置
        /// </summary>
        public override Rect CalcItemPos(int index)
        {
            // Not supported by this layout; callers must not request item rects.
            throw new System.Exception("Not Supported");
        }
    }
}
