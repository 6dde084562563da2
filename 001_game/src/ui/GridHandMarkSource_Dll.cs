/*
 * Turns a set of marker RectTransforms into zero-size rects at their anchored positions, together
 * with a bounding rect around them. Both are computed together the first time either property is
 * read and then cached. In the editor, OnValidate drops the cache so that changed markers are
 * picked up.
 */
using UnityEngine;

namespace game.ui
{
    /// <summary>
    /// 手绘标记源
    /// </summary>
    public abstract class GridHandMarkSource_Dll : MonoBehaviour
    {
        /// <summary>
        /// 可见标记位置列表
        /// </summary>
        public RectTransform[] positioinMarks;

        /// <summary>
        /// 标记列表
        /// </summary>
        [System.NonSerialized] private Rect[] _positionList;

        /// <summary>
        /// 标记列表
        /// </summary>
        public Rect[] positionList
        {
            get
            {
                collect_info();
                return _positionList;
            }
        }

        /// <summary>
        /// 内容区域
        /// </summary>
        [System.NonSerialized] private Rect _contentSize;

        /// <summary>
        /// 内容区域
        /// </summary>
        public Rect contentSize
        {
            get
            {
                collect_info();
                return _contentSize;
            }
        }

        /// <summary>
        /// 更新数据信息
        /// </summary>
        private void collect_info()
        {
            // The non-null position array doubles as the flag that both results are already
            // computed.
            if (_positionList != null) return;

            // The bounds start as a zero rect, so they always include the origin; marks at (10,
            // 20) and (30, 5) give x 0..30 and y 0..20.
            _contentSize = Rect.zero;
            _positionList = new Rect[positioinMarks.Length];
            var len = _positionList.Length;

            for (int i = 0; i < len; i++)
            {
                var mark = positioinMarks[i];
                // A missing mark yields a zero rect at the origin, which still counts towards the
                // bounds, and present marks get zero width and height.
                var v = _positionList[i] = mark == null
                    ? Rect.zero
                    : new Rect()
                    {
                        position = mark.anchoredPosition,
                    };

                if (_contentSize.xMin > v.xMin) _contentSize.xMin = v.xMin;
                if (_contentSize.yMin > v.yMin) _contentSize.yMin = v.yMin;
                if (_contentSize.xMax < v.xMax) _contentSize.xMax = v.xMax;
                if (_contentSize.yMax < v.yMax) _contentSize.yMax = v.yMax;
            }
        }

        protected void OnValidate()
        {
            // Unity calls OnValidate in the editor when serialized values change, so the next
            // property read rebuilds from the marks.
            _positionList = null;
        }
    }
}
