/*
 * Lays out pane items on a grid where size is the number of items along one line and policy
 * decides which axis fills first. Each item's rect is worked out from its index alone, using cell
 * size, spacing, margins and the growth direction, and the content size comes from pane.length.
 * When nested is on, positions and content size instead come from GridUtility.Nest. They are
 * cached until SetDirty. CalcItemVisible reuses CalcItemPos to cull items outside the render rect.
 */
using pure.utils.tween;
using UnityEngine;

namespace game.ui
{
    /// <summary>
    /// 固定列数的布局
    /// 
    /// 九宫格优先判定列数 </br>
    /// 列的数量大于等于行的数量的时候 使用列来判定展现好看 </br>
    /// 列的数量小于行的数量的时候  使用行来判定展现好看 </br>
    /// </summary>
    public abstract class GridLayoutAlign_Dll : GridLayoutCore
    {
        /// <summary>
        /// 水平方向：物品阵列左/右对齐的依据
        /// </summary>
        public enum DirectionH
        {
            /// <summary>
            /// Only LeftToRight makes x grow positive; the other choice places columns at negative
            /// x.
            /// </summary>
            LeftToRight,
            RightToLeft,
        }

        /// <summary>
        /// 垂直方向：物品阵列上/下对齐的依据
        /// </summary>
        public enum DirectionV
        {
            TopToBottom,
            /// <summary>
            /// Only ButtomToTop makes y grow positive; TopToBottom places rows at negative y.
            /// </summary>
            ButtomToTop,
        }
        
        /// <summary>
        /// 边界
        /// </summary>
        public Vector4 margin = Vector4.zero;
        /// <summary>
        /// 列间隔/行间隔
        /// </summary>
        public Vector2 itemInterval = Vector2.zero;
        /// <summary>
        /// 水平方向：物品阵列左/右对齐的依据
        /// </summary>
        public DirectionH directionH;
        /// <summary>
        /// 垂直方向：物品阵列上/下对齐的依据
        /// </summary>
        public DirectionV directionV;
        /// <summary>
        /// 元素大小
        /// </summary>
        public float columnWidth;
        
        /// <summary>
        /// 元素大小
        /// </summary>
        public float rowHeight;
        
        /// <summary>
        /// 一行还是一列
        /// </summary>
        public int size = 5;   
                                                                                                  
        /// <summary>
        /// 排序策略先列还是先行
        /// </summary>
        public GridPositionPolicy policy = GridPositionPolicy.RowFirst;
        
        /// <summary>
        /// 是否开启嵌套布局
        /// </summary>
        public bool nested;
        
        /// <summary>
        /// 是否使用缓动
        /// </summary>
        [Space(10)]
        public bool useTween;
        /// <summary>
        /// 移动时间
        /// </summary>
        public float tweenDuration =0.5f;
        /// <summary>
        /// 缓动模式
        /// </summary>
        public EaseType easeType;
        
        /// <summary>
        /// 嵌套数据是否有效
        /// </summary>
        private bool _isNestDirty = true;
        /// <summary>
        /// 嵌套布局
        /// </summary>
        private Rect[] _nestPositions;
        /// <summary>
        /// 嵌套布局
        /// </summary>
        private Rect _nestContentSize = Rect.zero;

        /// <summary>
        /// 计算当前坐标系下对应的子物品坐标
        /// </summary>
        /// <param name="axis">指定列/行</param>
        /// <param name="index">指定子物品下标</param>
        /// <returns></returns>
        private float get_position(int axis, int index)
        {
            // Axis 0 is x and axis 1 is y. The axis whose number equals policy's integer value
            // takes index / size, and the other takes index % size; with size 5, index 12 gives 2
            // and 2.
            int nm = axis == (int) policy ? index / size : index % size;
            float extend = axis == 0 ? columnWidth : rowHeight;
            //向左/下增长
            if (!((axis == 0 && directionH == DirectionH.LeftToRight) || (axis != 0 && directionV == DirectionV.ButtomToTop)))
                return -nm * (extend + itemInterval[axis]) - margin[axis];
            //向右/上增长
            else
                return nm * (extend + itemInterval[axis]) + margin[axis];
        }

        /// <summary>
        /// 这个方法用于计算每一个物品所在的位置
        /// </summary>
        private Rect calc_item_position(int index)
        {
            // Every cell has the same fixed size; only its position depends on the index.
            return new Rect()
            {
                x = get_position(0, index),
                y = get_position(1, index),
                width = columnWidth,
                height = rowHeight,
            };
        }
        
        /// <summary>
        /// 计算内容区域
        /// </summary>
        private static void calc_content_size(GridLayoutAlign_Dll pane, int dataLen, ref Vector2 size)
        {
            if (pane.policy == GridPositionPolicy.RowFirst)
            {
                // nm is the number of lines. With size 5, 12 items give nm 3 and 5 columns, while
                // 3 items give nm 1 and 3 columns.
                var nm = Mathf.Ceil(dataLen * 1f / pane.size);
                var col = nm > 1 ? pane.size : dataLen;

                // With 5 columns of width 100 and spacing 10, the width is 500 + 40 = 540 before
                // margins.
                size.x = col * pane.columnWidth + pane.itemInterval.x * (col - 1);
                size.y = pane.rowHeight * nm + pane.itemInterval.y * (nm - 1);
            }
            else
            {
                var nm = Mathf.Ceil(dataLen * 1f / pane.size);
                var row = nm > 1 ? pane.size : dataLen;

                size.x = pane.columnWidth * nm + pane.itemInterval.x * (nm - 1);
                size.y = row * pane.rowHeight + pane.itemInterval.y * (row - 1);
            }

            // Width adds margin x and z, and height adds margin y and w, while item positions only
            // offset by margin x and y.
            size.x += pane.margin.x + pane.margin.z;
            size.y += pane.margin.y + pane.margin.w;
        }

        /// <summary>
        /// 计算一维数据对应的二维坐标
        /// </summary>
        private static void calc_item_row_column(GridLayoutAlign_Dll pane, int index, out int col, out int row)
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

        /// <summary>
        /// 为一个物品赋值位置
        /// </summary>
        public override void Position(ISelectableItem item)
        {
            var rect = CalcItemPos(item.index);
            // Tween settings are copied only when the item's useTween flag differs from this
            // layout's, so a later change to easeType or tweenDuration alone does not reach items
            // that already match.
            if (item.useTween != useTween)
            {
                item.useTween = useTween;
                item.easeType = easeType;
                item.tweenDuration = tweenDuration;
            }

            item.MoveTo(rect.position);
        }

        /// <summary>
        /// 将元素下标转换为坐标
        /// </summary>
        public override void CalcColumnRow(ISelectableItem item, int index)
        {
            calc_item_row_column(this, index, out var col, out var row);
            item.row = row;
            item.column = col;
        }

        /// <summary>
        /// 计算内容区域
        /// </summary>
        public override void CalcContentSize(Rect v, bool c, ref Vector2 output)
        {
            if (!nested)
            {
                // The v and c arguments do not affect the result in this mode.
                calc_content_size(this, pane.length, ref output);
            }
            else
            {
                // Nested mode reports the bounds gathered while building the nest positions.
                update_nest();
                output = _nestContentSize.size;
            }
        }

        /// <summary>
        /// 判断可视性
        /// </summary>
        public override bool CalcItemVisible(object data, int index, Rect renderRect, bool clipping) 
        {
            // A negative index is never visible, even with clipping off.
            if (index < 0) return false;
            
            if (!clipping) return true;//不筛选
    
            
            Rect cell = CalcItemPos(index);
            // The item's y is negated before the overlap test, so an item placed at y -220 is
            // tested at y 220.
            cell.y = -cell.y;
            
            return renderRect.Overlaps(cell);
        }


        /// <summary>
        /// 计算出当前下标对应的元素显示位置
        /// </summary>
        public override Rect CalcItemPos(int index)
        {
            if(!nested)return calc_item_position(index);
            
            update_nest();
            // In nested mode an index outside the built positions yields Rect.zero instead of
            // throwing.
            if (index >= 0 && index < _nestPositions.Length)
            {
                return _nestPositions[index];
            }

            return Rect.zero;
        }

        /// <summary>
        /// 更新嵌套数据
        /// </summary>
        private void update_nest()
        {
            // The nest data is rebuilt only after SetDirty, and it starts dirty, so the first
            // query builds it.
            if (_isNestDirty)
            {
                _isNestDirty = false;
                _nestPositions = GridUtility.Nest(this, pane);
                // The content starts as a 10 by 10 rect at the origin and only grows to the
                // largest xMax and yMax, so its minimum edges stay at 0.
                _nestContentSize.Set(0, 0, 10, 10);

                //设置内容区域
                for (int i = 0; i < _nestPositions.Length; i++)
                {
                    _nestContentSize.xMax = Mathf.Max(_nestPositions[i].xMax, _nestContentSize.xMax);
                    _nestContentSize.yMax = Mathf.Max(_nestPositions[i].yMax, _nestContentSize.yMax);
                    
                    // The y flip comes after the bounds update, so the content size is measured
                    // from the unflipped values.
                    _nestPositions[i].y = - _nestPositions[i].y;
                }
            }
        }

        /// <summary>
        /// 标记脏了
        /// </summary>
        public override void SetDirty()
        {
            // After this, the next nested CalcItemPos or CalcContentSize rebuilds the positions
            // from GridUtility.Nest.
            _isNestDirty = true;
            base.SetDirty();
        }
    }
}
