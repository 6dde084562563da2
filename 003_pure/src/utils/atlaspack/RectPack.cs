/*
 * Packs rectangles into a fixed canvas in managed code, keeping a list of placed rectangles and a
 * list of free rectangles that may overlap. For each image, get_freeindex picks the fitting free
 * rectangle with the smallest x, and the image goes at that rectangle's corner. make_freearea then
 * splits every free rectangle the padded image overlaps, following method, and drops pieces lying
 * inside other pieces. Remove returns a rectangle to the free list, merging it with free
 * neighbours that share a whole edge. Reset restores a single free rectangle covering the canvas.
 */
using System;
using System.Collections.Generic;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;

namespace pure.utils.atlaspack
{
    public class RectPack : IRectPack
    {
        public int width { get { return _width; } }
        public int height { get { return _height; } }
        /// <summary>
        /// Rounded through GetNextPow from the furthest extent any placed rectangle reached, not
        /// from the canvas size.
        /// </summary>
        public int powerWidth { get { return _packedWidth.GetNextPow(); } }
        public int powerHeight { get { return _packHeight.GetNextPow(); } }

        public int count {get { return _insertRect.Count;}}

        public RectPackMethod method{get; set;}

        [NonSerialized] private int _width;
        [NonSerialized] private int _height;
        private int _padding;
        /// <summary>
        /// _packedWidth and _packHeight hold the largest xMax and yMax of placed rectangles. Remove
        /// never lowers them; only Reset clears them.
        /// </summary>
        private int _packedWidth;
        private int _packHeight;
        List<IntRect> _insertRect = new List<IntRect>();
        List<IntRect> _freeArea = new List<IntRect>();
        /// <summary>
        /// Sentinel for get_freeindex: its x is one past the canvas width, so any free area inside
        /// the canvas passes the x test against it.
        /// </summary>
        private IntRect _outSideBound;

        public RectPack(int width, int height,int padding = 0)
        {
            Reset(width, height, padding);
        }

        public void Reset()
        {
            Reset(_width, _height, _padding);
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Clear()
        {
            Reset(_width, _height, _padding);
        }
        
        /// <summary>
        /// 重置
        /// </summary>
        public void Reset(int w, int h)
        {
            Reset(w, h, _padding);
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset(int padding)
        {
            Reset(_width, _height, padding);
        }
        public void Reset(int w, int h, int padding)
        {
            _insertRect.Clear();
            _freeArea.Clear();
            _width = w;
            _height = h;
            _outSideBound = new IntRect(w + 1, h + 1, 0, 0);
            _packedWidth = 0;
            _packHeight = 0;
            _padding = padding;
            // The starting state is one free area spanning the canvas, e.g. (0,0,512,256) after
            // Reset(512,256,p).
            _freeArea.Add(new IntRect(0, 0, w, h));
        }

        public bool Pack(TextureArea[] images)
        {
            return Pack(images, images.Length);
        }

        public unsafe bool Pack(TextureArea[] images,int size)
        {
            fixed (TextureArea* ptr = images)
            {
                return Pack(ptr, size);
            }
        }

        public unsafe bool Pack(TextureArea* images, int size)
        {
            using (var rec = default(RecycleListVO<IntRect>))
            {
                List<IntRect> mid = rec.list;
                var hasOutSize = false;
                for (int i = 0; i < size; i++)
                {
                    var area = images[i];
                    // Entries already marked Done are skipped, so calling again only tries the
                    // entries that did not fit before.
                    if(area.status==TextureArea.Status.Done) continue;
                    var w = area.width;
                    var h = area.height;
                    int index = get_freeindex(w, h);
                    if (index >= 0)
                    {
                        /*设定位置信息*/
                        IntRect divRect = _freeArea[index];
                        // The image sits at the chosen free area's own x and y. Padding is not
                        // added to the position, only to the room reserved past xMax and yMax.
                        IntRect insideRect = new IntRect(divRect.x,divRect.y, w, h);
                        /*将剩余空间记入空白区域列表*/
                        make_freearea(insideRect,mid);
                        // New pieces are collected in mid and appended only after make_freearea
                        // finishes, so its loop never re-tests them.
                        _freeArea.AddRange(mid);
                        mid.Clear();
                        /*纹理中实际使用了的区域大小（总空白区域和使用了的区域之和）*/
                        if (insideRect.xMax > _packedWidth) _packedWidth = insideRect.xMax;
                        if (insideRect.yMax > _packHeight) _packHeight = insideRect.yMax;
                        /*设定列表*/
                        _insertRect.Add(insideRect);
                        area.x = insideRect.x;
                        area.y = insideRect.y;
                        area.status = TextureArea.Status.Done;
                        images[i] = area;
                    }else{
                        // Unplaced entries keep status Nothing, and true here means at least one
                        // entry did not fit.
                        hasOutSize = true;
                    }
                }
                return hasOutSize;
            }
        }



        public Rect GetRect(int id)
        {
            // id indexes placed rectangles in insertion order; Remove shifts later indices down.
            return _insertRect[id];
        }

        /// <summary>
        /// Unlike the pointer overload, this does not skip Done entries, and it returns how many
        /// were placed.
        /// </summary>
        public int Pack(IList<TextureArea> images)
        {
            using (var rec = default(RecycleListVO<IntRect>))
            {
                List<IntRect> mid = rec.list;
                int result = 0;
                for (int i = 0; i < images.Count; i++)
                {
                    var area = images[i];
                    var w = area.width;
                    var h = area.height;
                    int index = get_freeindex(w, h);
                    if (index >= 0)
                    {
                        /*设定位置信息*/
                        IntRect divRect = _freeArea[index];
                        IntRect insideRect = new IntRect(divRect.x,divRect.y, w, h);
                        /*将剩余空间记入空白区域列表*/
                        make_freearea(insideRect,mid);
                        _freeArea.AddRange(mid);
                        mid.Clear();
                        /*纹理中实际使用了的区域大小（总空白区域和使用了的区域之和）*/
                        if (insideRect.xMax > _packedWidth) _packedWidth = insideRect.xMax;
                        if (insideRect.yMax > _packHeight) _packHeight = insideRect.yMax;
                        /*设定列表*/
                        _insertRect.Add(insideRect);
                        area.x = insideRect.x;
                        area.y = insideRect.y;
                        area.status = TextureArea.Status.Done;
                        // TextureArea is a struct, so the modified copy must be stored back into
                        // the list.
                        images[i] = area;
                        result++;
                    }
                }
                return result;
            }
        }

        void make_freearea(IntRect target, IList<IntRect> result)
        {
            /*创建Padding边框*/
            IntRect plusRect = target;
            // Both copies grow by _padding on width and height only, so padding is reserved past
            // xMax and yMax, never before x and y.
            plusRect.width += _padding;
            plusRect.height += _padding;
            IntRect padrect = target;
            padrect.width += _padding;
            padrect.height += _padding;

            /*从空白区域列表找出与该目标图片的相交区域,分割其剩余的空白区域*/
            for (int i = _freeArea.Count - 1; i >= 0; i--)
            {
                // The loop walks backwards because move_top_to_feed fills slot i with the last
                // element, which has already been visited.
                var tester = _freeArea[i];
                if (tester.Overlaps(plusRect))
                {
                    switch (method)
                    {
                        case RectPackMethod.Pack:
                            gen_divide_auto(padrect, tester,result);break;
                        case RectPackMethod.XFisrt:
                            gen_divide_xfirst(padrect, tester,result);break;
                        case RectPackMethod.YFirst:
                            gen_divide_yfirst(padrect, tester,result);break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                    // The split free area is removed; its pieces now live in result.
                    move_top_to_feed(_freeArea, i);
                }
            }

            /*从分割的离散的空白区域中再次去掉小区域强制合并*/
            filter_self_subarea(result);
        }

        /// <summary>
        /// 自动排布算法
        /// </summary>
        private static void gen_divide_auto(IntRect divider, IntRect area, ICollection<IntRect> result)
        {
            // Produces up to four overlapping pieces, each spanning the whole area in the other
            // direction: past divider.xMax, before divider.x, past divider.yMax and before
            // divider.y. For area (0,0,100,100) and divider (0,0,32,22) this gives (32,0,68,100)
            // and (0,22,100,78).
            int count = 0;
            int dlen = area.xMax - divider.xMax;
            if (dlen > 0)
            {
                result.Add(new IntRect(divider.xMax, area.y, dlen, area.height));
                count++;
            }
            int wlen = divider.x - area.x;
            if (wlen > 0)
            {
                result.Add(new IntRect(area.x, area.y, wlen, area.height));
                count++;
            }
            int dhei = area.yMax - divider.yMax;
            if (dhei > 0)
            {
                result.Add(new IntRect(area.x, divider.yMax, area.width, dhei));
                count++;
            }
            
            int hhei = divider.y - area.y;
            if (hhei > 0)
            {
                result.Add(new IntRect(area.x, area.y, area.width, hhei));
                count++;
            }
            if (count == 0)
            {
                if (divider.width < area.width || divider.height < area.height)
                {
                    result.Add(area);
                }
            }
        }

        private static void gen_divide_xfirst(IntRect divider, IntRect area, ICollection<IntRect> result)
        {
            // The piece past xMax keeps the full area height and the piece past yMax only the
            // divider's width. Area (0,0,100,100) with divider (0,0,32,22) gives (32,0,68,100) and
            // (0,22,32,78), which do not overlap.
            int dlen = area.xMax - divider.xMax;
            int count = 0;
            if (dlen > 0)
            {
                result.Add(new IntRect(divider.xMax, divider.y, dlen, area.height));
                count++;
            }
            int dhei = area.yMax - divider.yMax;
            if (dhei > 0)
            {
                result.Add(new IntRect(area.x, divider.yMax, divider.width, dhei));
                count++;
            }
            if (count == 0)
            {
                if (divider.width < area.width || divider.height < area.height)
                {
                    result.Add(area);
                }
            }
        }
        private static void gen_divide_yfirst(IntRect divider, IntRect area, ICollection<IntRect> result)
        {
            int count = 0;
            // The same inputs give (32,0,68,22) and (0,22,100,78): the piece past yMax keeps the
            // full width and the piece past xMax only the divider's height.
            int dlen = area.xMax - divider.xMax;
            if (dlen > 0)
            {
                result.Add(new IntRect(divider.xMax, divider.y, dlen, divider.height));
                count++;
            }
            int dhei = area.yMax - divider.yMax;
            if (dhei > 0)
            {
                result.Add(new IntRect(area.x, divider.yMax, area.width, dhei));
                count++;
            }
            if (count == 0)
            {
                if (divider.width < area.width || divider.height < area.height)
                {
                    result.Add(area);
                }
            }
        }

        private static void filter_self_subarea(IList<IntRect> areas)
        {
            if (areas.Count == 0) return;
            /*从分割的离散的空白区域中再次去掉小区域强制合并*/
            for (int i = areas.Count - 1; i >= 0; i--)
            {
                // Drops any piece another piece in the list contains. Removal is the same
                // swap-with-last, so the backwards walk stays valid, and the inner loop stops once
                // recMain is gone.
                var recMain = areas[i];
                for (int j = areas.Count - 1; j >= 0; j--)
                {
                    if (i != j)
                    {
                        var recSub = areas[j];
                        if (recSub.Contains(recMain))
                        {
                            move_top_to_feed(areas, i);
                            break;
                        }
                    }
                }
            }
        }

        int get_freeindex(int w, int h)
        {
            // Keeps the fitting free area with the smallest x; on equal x the earlier one stays
            // because the test is strict.
            var best = _outSideBound;
            var bestIndex = -1;
            var tw = w + _padding;
            var th = h + _padding;
            for (int i = 0, iMax = _freeArea.Count; i < iMax; i++)
            {
                var area = _freeArea[i];
                // A free area starting inside the packed extent must hold the padded size tw by
                // th. Areas lying past that extent in both x and y need only the bare w by h.
                if (area.x < _packedWidth || area.y < _packHeight)//垂直或水平没有超过图片的空心区
                {
                    if (area.x < best.x && tw <= area.width && th <= area.height)
                    {
                        // Searching stops at an exact fit: the area's width equals the needed
                        // width, it is no wider than tall, and it ends inside the canvas, or the
                        // same with height. With padding 2, a 10-wide image is taken at once by a
                        // free area 12 wide and 40 tall.
                        bestIndex = i;
                        //最佳出血状态
                        if ((tw == area.width && area.width <= area.height && area.xMax <= _width) ||
                            (th == area.height && area.height <= area.width && area.yMax <= _height))
                            break;
                        best = area;
                    }
                }
                else
                {
                    if (area.x < best.x && w <= area.width && h <= area.height)
                    {
                        bestIndex = i;
                        //最佳出血状态
                        if ((w == area.width && area.width <= area.height&&area.xMax <= _width) ||
                            (h == area.height && area.height <= area.width&&area.yMax <= _height))
                            break;
                        best = area;
                    }
                }
            }
            return bestIndex;
        }

        private static void move_top_to_feed<T>(IList<T> list, int at)
        {
            // Removes the element at index at by overwriting it with the last element, so order is
            // not kept. When at is the last index the element is simply dropped, and an empty list
            // is left alone.
            var removeIdx = list.Count - 1;
            if(removeIdx<0) return;
            var rem = list[removeIdx];
            list.RemoveAt(removeIdx);
            if (at < list.Count)
                list[at] = rem;
        }

        public bool Remove(IntRect rect, out IntRect mergeRect)
        {
            // Only the first equal rectangle is dropped, and the rectangle goes back to the free
            // list even if it was never placed.
            for (int i = 0; i < _insertRect.Count; i++)
            {
                if (rect == _insertRect[i])
                {
                    _insertRect.RemoveAt(i);
                    break;
                }
            }

            mergeRect = rect;
            var merge = false;
            var count = 0;
            // Each pass merges with one free neighbour and removes that neighbour from _freeArea.
            // The loop stops when nothing more joins or after about a thousand passes.
            while (merge_recrusive(mergeRect, out mergeRect))
            {
                merge = true;
                if (count++ > 1000) break;
            }
            _freeArea.Add(mergeRect);
            return merge;
        }

        public bool GetPackedSize(out int w, out int h)
        {
            w = _packedWidth; 
            h = _packHeight;
            return true;
        }

        public bool GetPowerPackSize(out int w, out int h)
        {
            w = _packedWidth.GetNextPow();
            h = _packHeight.GetNextPow();
            return true;
        }

        bool merge_recrusive(IntRect target, out IntRect merginRect)
        {
            merginRect = target;
            // With method Pack no merging happens, so Remove just adds the rectangle back as it
            // is.
            if (method == RectPackMethod.Pack)
                return false;
            for (int i = 0; i < _freeArea.Count; i++)
            {
                var current = _freeArea[i];
                bool merged = false;
                // Four cases, each needing a whole shared edge: current directly past target's
                // xMax, past its yMax, before its x, or before its y. For target (0,0,10,20) and
                // current (10,0,5,20), the first case gives (0,0,15,20).
                if (target.xMax == current.x && target.y == current.y && target.height == current.height)
                {
                    merginRect = new IntRect(target.x, target.y, target.width + current.width, target.height);
                    merged = true;
                }
                else if (target.x == current.x && target.yMax == current.y && target.width == current.width)
                {
                    merginRect = new IntRect(target.x, target.y, target.width, target.height + current.height);
                    merged = true;
                }
                else if (target.x == current.xMax && target.y == current.y && target.height == current.height)
                {
                    merginRect = new IntRect(current.x, current.y, current.width + target.width, current.height);
                    merged = true;
                }
                else if (target.x == current.x && target.y == current.yMax &&
                         target.width == current.width)
                {
                    merginRect = new IntRect(current.x, current.y, target.width, target.height + current.height);
                    merged = true;
                }
                if (merged)
                {
                    // Removing inside the loop is fine because the method returns at once.
                    _freeArea.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Holds only managed lists, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
            
        }
    }
}
