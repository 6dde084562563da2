/*
 * Places items evenly around a circle of a given radius, optionally pinning item 0 at a center
 * offset, and lets the user spin the ring by dragging. CalcItemPos derives each position from the
 * index, the item count and offsetAngle. Position and CalcItemVisible both use it, and visibility
 * also adds the container's current z rotation before checking showRange. The drag handlers rotate
 * _container directly and track an angular velocity. LateUpdate then coasts that rotation, steps
 * it toward the slot spacing, counter-rotates rendered items so they stay upright and asks the
 * pane to reposition. The references cached in OnEnable are needed by every later call.
 */
using pure.ui;
using UnityEngine;
using game.ui;
using dorlabex.UI;
using UnityEngine.EventSystems;

namespace dorlabex.UI
{
    /// <summary>
    /// 对排布 - 环形排布
    /// </summary>
    [ExecuteInEditMode]
    public class GridLayout_Circle : GridLayoutCore, IDragHandler, IEndDragHandler, IBeginDragHandler, IInitializePotentialDragHandler, IValueField<float>
    {
        public float radius = 1; // 环的半径
        public bool clockwise = true; // 顺时针
        public float offsetAngle = 0; // 起始偏转量
        public float decelerationRate = 0.135f; // 惯性减速度
        public bool manualRotate = true; // 是否可手动旋转
        public Vector2 showRange; // 角度范围
        public bool centerStart; // 中心点起始位置
        public Vector2 centerOffset; // 中点偏移量

        private RectTransform _rectTransform;
        private int _dataLen;
        /// <summary>
        /// Measured in degrees per second; a positive value turns the container's z rotation
        /// counterclockwise. It is smoothed while dragging and coasted in LateUpdate.
        /// </summary>
        private float _rotateVelocity; // value angle pre second
        private bool _isDragging = false;
        private RectTransform _viewRect;
        private RectTransform _container;
        private ItemPane_Dll _itemPane;
        private pure.ui.UICore _scrollTarget;

        /// <summary>
        /// OnEnable is called when the object becomes enabled and active
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            _rectTransform = GetComponent<RectTransform>();
            // The ItemPane_Dll on the same object supplies the container that rotates and the list
            // of rendered items.
            _itemPane = GetComponent<ItemPane_Dll>();
            _container = _itemPane.rectTransform;
            _viewRect = (RectTransform)transform;
            // The pane seen as a UICore; LateUpdate invalidates it so item positions refresh while
            // the ring turns.
            _scrollTarget = pane as pure.ui.UICore; 
        }

        public override void Position(ISelectableItem item)
        {
            var rect = CalcItemPos(item.index);
            item.MoveTo(rect.position);
        }

        public override void CalcColumnRow(ISelectableItem item, int index)
        {
            // Placement depends only on the index, so every item shares row and column 0.
            item.row = 0;
            item.column = 0;
        }

        public override void CalcContentSize(Rect v, bool c, ref Vector2 output)
        {
            throw new System.Exception("Not Supported");
        }

        public override bool CalcItemVisible(object data, int index, Rect renderRect, bool clipping)
        {
            // The center item sits outside the ring and is always visible.
            if (centerStart && index == 0)
            {
                return true;
            }
            var rect = CalcItemPos(index);
            // Atan2 returns -180 to 180. The two adjustments map this to 0 to 360: a point
            // straight below the center starts at -90 and gets 180 twice, ending at 270.
            float angle = Mathf.Atan2(rect.y, rect.x) * Mathf.Rad2Deg;
            if (angle < 0f) angle += 180;
            if (rect.y < 0f) angle += 180;
            // Adds the container's rotation so the range test uses where the item currently
            // appears. The test is inclusive, and if showRange.x is above showRange.y no ring item
            // passes.
            angle = angle + _container.localEulerAngles.z; // 当前角度;
            angle = Normalize(angle);
            return angle >= showRange.x && angle <= showRange.y;
        }

        public override Rect CalcItemPos(int index)
        {
            // With a center item, index 1 becomes ring slot 0, and the ring holds one item fewer
            // than the data.
            if (centerStart)
            {
                if (index == 0)
                {
                    return new Rect(centerOffset.x, centerOffset.y, 1, 1);
                }
                index--;
            }
            Rect pos = new Rect();
            if (pane == null)
            {
                return pos;
            }
            _dataLen = pane.length;
            int ringCount = centerStart ? _dataLen - 1 : _dataLen;
            // Clockwise negates the step. For example, 4 ring items, clockwise, offsetAngle 0:
            // index 1 gives -π/2, so the item sits at (0, -radius).
            float angle = (clockwise ? -1 : 1) * index * 2 * Mathf.PI / ringCount + offsetAngle * Mathf.Deg2Rad;
            pos.x = radius * Mathf.Cos(angle);
            pos.y = radius * Mathf.Sin(angle);
            // A unit size, since Position uses only the rect's position.
            pos.width = 1;
            pos.height = 1;
            return pos;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!manualRotate)
            {
                return;
            }
            _isDragging = true;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!manualRotate)
            {
                return;
            }
            _isDragging = false;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!manualRotate)
            {
                return;
            }
            Vector2 a;
            // Converts the previous and current pointer positions into the view's local space.
            // Rotation applies only when both points fall inside the rect.
            bool inRectBefore = RectTransformUtility.ScreenPointToLocalPointInRectangle(_viewRect, eventData.position - eventData.delta, eventData.pressEventCamera, out a);
            Vector2 b;
            bool inRect = RectTransformUtility.ScreenPointToLocalPointInRectangle(_viewRect, eventData.position, eventData.pressEventCamera, out b);
            if (inRectBefore & inRect)
            {
                // Vector2.Angle is unsigned, so the sign of the cross product's z decides the
                // direction; counterclockwise motion is positive.
                float angle = Vector2.Angle(a, b);
                angle = (Vector3.Cross(a, b).z < 0f) ? -angle : angle;
                Vector3 euler = _container.localEulerAngles;
                euler.z += angle;
                _container.localEulerAngles = euler;
                // The per-frame speed is blended in with weight dt * 10, for example about 16% at
                // 60 fps, so one jittery frame does not set the coasting speed.
                float speed = angle / Time.unscaledDeltaTime;
                _rotateVelocity = Mathf.Lerp(_rotateVelocity, speed, Time.unscaledDeltaTime * 10);
            }
        }

        private float Normalize(float angle)
        {
            // C# % keeps the sign of its operand, so adding 360 and taking the remainder again
            // maps -30 to 330 and 390 to 30.
            return (angle % 360 + 360) % 360;
        }

        private void items_center()
        {
            foreach (var item in _itemPane.GetRenderItems())
            {
                if (item.rendering)
                {
                    // Each rendered item gets the container's negated z rotation, which cancels
                    // the ring's spin so the item stays upright. It is applied to the first
                    // RectTransform found from the item downward.
                    var euler = _container.localEulerAngles;
                    euler.z = -euler.z;
                    item.GetComponentInChildren<RectTransform>().localEulerAngles = euler;
                }
            }
        }

        private void LateUpdate()
        {
            if (!manualRotate)
            {
                return;
            }
            // Unscaled time keeps the coasting running when the time scale is zero.
            var dt = Time.unscaledDeltaTime;
            if (!_isDragging && _rotateVelocity != 0)
            {
                var euler = _container.localEulerAngles;
                // Raising the rate to the power dt scales the decay with frame time. The decayed
                // value drives only this frame's step, because the check below then overwrites it.
                _rotateVelocity *= Mathf.Pow(decelerationRate, dt);
                euler.z += _rotateVelocity * dt;
                _container.localEulerAngles = euler;
                _dataLen = pane.length;
                int ringCount = centerStart ? _dataLen - 1 : _dataLen;
                // Rotation stops once the rounded angle lands on a multiple of the item spacing,
                // e.g. every 90 degrees with 4 items. Until then speed is held at 50 degrees per
                // second so the ring keeps moving to the next slot. The spacing is at least 1
                // degree, and with no ring items the rotation stops at once.
                int _spacing = ringCount > 0 ? Mathf.Max(1, 360 / ringCount) : 1;
                if (System.Math.Round(Normalize(euler.z)) % _spacing == 0)
                {
                    _rotateVelocity = 0;
                }
                else
                {
                    _rotateVelocity = _rotateVelocity < 0 ? -50 : 50;
                }
            }
            // While the ring moves, items are counter-rotated again and the pane is invalidated,
            // so positions and visibility follow the new rotation.
            if (_isDragging || _rotateVelocity != 0)
            {
                items_center();
                _scrollTarget.Invalidate(pure.utils.task.InvalidateType.Position);
            }
        }

        protected override void OnDisable()
        {
            // Clears the counter-rotation from rendered items. It is skipped when OnEnable never
            // cached the pane.
            if (_itemPane) 
            {
                foreach (var item in _itemPane.GetRenderItems())
                {
                    item.GetComponentInChildren<RectTransform>().localEulerAngles = Vector3.zero;
                }
            }
        }

        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
           
        }

        public void SetValue(float val)
        {
            // The value is a fraction of a full turn; for example, 0.25 sets 90 degrees. The
            // coasting velocity is left unchanged.
            _container.localEulerAngles = new Vector3(0f, 0f, val * 360f);
            items_center();
        }

        public float GetValue()
        {
            throw new System.Exception("Not Supported");
        }
    }
}
