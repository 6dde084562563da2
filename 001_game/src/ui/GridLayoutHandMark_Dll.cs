/*
 * Places items at fixed rectangles instead of a computed grid. On first enable it collects one
 * Rect per index, either from the anchored positions and sizes of the marker objects in
 * positioinMarks or from a GridHandMarkSource_Dll on the template shifted by templateOffset.
 * Positioning, per-index lookup and clipping all read that list, and the content size is the
 * bounding box gathered with it.
 */
using System;
using System.Collections.Generic;
using pure.ui;
using pure.utils.debug;
using pure.utils.memory;
using UnityEngine;

namespace game.ui
{
    public abstract class GridLayoutHandMark_Dll : GridLayoutCore
    {
        public enum SourceType
        {
            PositionList,
            Template,
        }

        public SourceType source;
        public GameObject template;
        public Vector2 templateOffset;
        public GameObject[] positioinMarks = new GameObject[0];

        private Rect[] _positionList;
        private Rect _contentSize;
        private bool _collected;

        /// <summary>
        /// Out-of-range indices fall back to the first rect, and an empty list yields Rect.zero.
        /// </summary>
        private static Rect CalcItemPosition(int index, IList<Rect> positionList)
        {
            if (index >= 0 && index < positionList.Count)
                return positionList[index];
            if (positionList.Count > 0)
                return positionList[0];
            return Rect.zero;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            collect_position();
        }

        public override void Position(ISelectableItem item)
        {
            var pos = CalcItemPosition(item.index, _positionList);
            item.MoveTo(pos.position);
        }

        /// <summary>
        /// Positions are fixed per index, so no column or row is computed.
        /// </summary>
        public override void CalcColumnRow(ISelectableItem item, int index)
        {
            
        }

        public override void CalcContentSize(Rect v, bool c, ref Vector2 size)
        {
            size = _contentSize.size;
        }

        public override bool CalcItemVisible(object data, int index, Rect renderRect, bool clipping)
        {
            if (index < 0) return false;
            if (!clipping) return true;
            var posin = CalcItemPosition(index, _positionList);
            // The mark's y is negated before the overlap test: a mark at anchored y -100 is tested
            // at y 100.
            posin.y = posin.y * -1;
            return renderRect.Overlaps(posin);
        }

        public override Rect CalcItemPos(int index)
        {
            return CalcItemPosition(index, _positionList);
        }

        private void collect_position()
        {
            // Runs once, so later changes to the marks or template are not collected again.
            if (_collected) return;
            _collected = true;
            if (source == SourceType.PositionList)
            {
                // Starting from Rect.zero keeps the origin inside the bounds: one mark at (10,
                // -20) sized 50x30 gives content from (0, -20) to (60, 10), size 60x30.
                _contentSize = Rect.zero;
                _positionList = new Rect[positioinMarks.Length];
                for (int i = 0, c = _positionList.Length; i < c; i++)
                {
                    var box = positioinMarks[i].GetComponent<RectTransform>();
                    _positionList[i] =
                        box ? new Rect(box.anchoredPosition, box.rect.size) : Rect.zero;
                    var rect = _positionList[i];
                    if (_contentSize.xMin > rect.xMin)
                        _contentSize.xMin = rect.xMin;
                    if (_contentSize.yMin > rect.yMin)
                        _contentSize.yMin = rect.yMin;
                    if (_contentSize.xMax < rect.xMax)
                        _contentSize.xMax = rect.xMax;
                    if (_contentSize.yMax < rect.yMax)
                        _contentSize.yMax = rect.yMax;
                }
            }
            else
            {
                copy_template();
            }
        }

        private void copy_template()
        {
            // On a missing template or source component, an error is logged and the position list
            // and content size keep their previous values.
            if (!template)
            {
                GlobalLogger.Error(name + " no template");
                return;
            }

            var source = template.GetComponent<GridHandMarkSource_Dll>();
            if (!source)
            {
                GlobalLogger.Error(name + " template has not GridLayout_HandMark");
                return;
            }

            _contentSize = source.contentSize;
            var poor = source.positionList;
            _positionList = new Rect[poor.Length];
            for (int i = 0; i < poor.Length; i++)
            {
                var pos = poor[i];
                // Only positions are shifted; sizes and the copied content size are unchanged.
                pos.position += templateOffset;
                _positionList[i] = pos;
            }
        }
    }
}
