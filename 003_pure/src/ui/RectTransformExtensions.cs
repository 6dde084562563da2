/*
 * Provides extension methods, which XLua also exposes to Lua, for measuring RectTransforms and for
 * placing them. GetLocalRect and GetDistanceTo give a rect's place in its parent, counted from the
 * parent's lower-left corner. CalcScreenArea gives screen-pixel bounds. GetScreenBounds gives
 * bounds in root-canvas units, again counted from the lower-left corner, and GetBounds converts
 * those into another transform's space. The Snap overloads use those root-canvas bounds to place
 * an element next to a target or a point, push it back inside the canvas with
 * interal_adjust_postion, and then write the edge insets. Place clamps a child so that it stays
 * inside its parent.
 */
using UnityEngine;
using XLua;
using pure.utils.mathTools;

namespace pure.ui {
    [LuaCallCSharp]
    public static class RectTransformExtensions {
        /// <summary>
        /// Scratch space shared by every call, holding for each axis whether the distance is
        /// measured from the far edge. It is rewritten at the start of each GetDistanceTo call.
        /// </summary>
        static readonly bool[] dectect_max = new bool[2];

        /// <summary>
        /// 获取本地盒子范围
        /// </summary>
        /// <param name="transform"></param>
        /// <returns></returns>
        public static Rect GetLocalRect(this RectTransform transform) {
            // With no RectTransform parent the rect comes back unchanged, which means relative to
            // its own pivot.
            var parent = transform.parent as RectTransform;
            var rect = transform.rect;
            if (!parent) {
                return rect;
            }

            var rect_parent = parent.rect;
            var parentSize = rect_parent.size;
            var rect_size = transform.rect.size;

            var coner = transform.pivot;
            var ap = transform.anchoredPosition;
            var minp = transform.anchorMin;
            var maxp = transform.anchorMax;
            var midp = minp + (maxp - minp) * 0.5f;
            var pos = new Vector2();
            var local_coner = transform.sizeDelta;

            // midp is only scratch here, and both branches overwrite it. Each axis gives the
            // pivot-corrected lower edge counted from the parent's lower-left corner. Example for
            // a point anchor: parent width 200, anchor 0.5, pivot 0.5, width 50 and
            // anchoredPosition 10 give 100 − 25 + 10 = 85.
            for (int i = 0; i < 2; i++) {
                // 若在不同点，表示是拉伸
                if (Mathf.Abs(minp[i] - maxp[i]) > 0.0001f) {
                    // For a stretched axis the anchorMin edge plus the offsetMin part of
                    // anchoredPosition and sizeDelta gives the lower edge.
                    midp[i] = minp[i] * parentSize[i] - local_coner[i] * coner[i];
                    pos[i] = ap[i] + midp[i];
                } else {
                    midp[i] = (minp[i] + (maxp[i] - minp[i]) * 0.5f) * parentSize[i] - coner[i] * rect_size[i];
                    pos[i] = ap[i] + midp[i];
                }
            }

            rect.position = pos;
            return rect;
        }

        /// <summary>
        /// 获取组件距离父容器距离
        /// </summary>
        /// <param name="transform"></param>
        /// <param name="edgeX"></param>
        /// <param name="edgeY"></param>
        /// <returns></returns>
        public static Vector2 GetDistanceTo(this RectTransform transform, RectTransform.Edge edgeX, RectTransform.Edge edgeY) {
            // Right and Top measure from the far edge. Every other edge value, Left and Bottom
            // included, measures from the lower-left edge.
            dectect_max[0] = edgeX == RectTransform.Edge.Right;
            dectect_max[1] = edgeY == RectTransform.Edge.Top;
            var parent = transform.parent as RectTransform;
            if (!parent) {
                return Vector2.zero;
            }

            var rect_parent = parent.rect;
            var parentSize = rect_parent.size;

            var rect = transform.GetLocalRect();
            var p = rect.position + rect.size;
            var p2 = rect.position;
            var size = new Vector2();
            // Example: parent width 200 and a local rect with x 85 and width 50 give 200 − 135 =
            // 65 from Right, or 85 from Left.
            for (int i = 0; i < 2; i++) {
                if (dectect_max[i]) {
                    size[i] = parentSize[i] - p[i];
                } else {
                    size[i] = p2[i];
                }
            }

            return size;
        }

        /// <summary>
        /// 获取屏幕边界
        /// </summary>
        /// <param name="transform"></param>
        /// <returns></returns>
        public static Rect CalcScreenArea(this RectTransform transform) {
            var root = transform.GetComponentInParent<Canvas>();

            if (!root) {
                return Rect.zero;
            }

            if (!root.isRootCanvas) {
                root = root.rootCanvas;
            }

            // An overlay canvas has no camera, and RectTransformUtility expects null in that case.
            var m_camera = root.renderMode == RenderMode.ScreenSpaceOverlay ? null : root.worldCamera;
            var verts = VectorMath.verts;
            // The four corners come from the world transform, so rotation and scale are reflected
            // before projecting.
            transform.GetWorldCorners(verts);
            for (int i = 0; i < 4; i++) {
                verts[i] = RectTransformUtility.WorldToScreenPoint(m_camera, verts[i]);
            }

            return RectMath2F.CaculateBoundary(verts);
        }

        /// <summary>
        /// 获得世界边界
        /// </summary>
        /// <param name="transform"></param>
        /// <returns></returns>
        public static Rect GetScreenBounds(this RectTransform transform) {
            var root = transform.GetComponentInParent<Canvas>();

            if (!root) {
                return Rect.zero;
            }

            if (!root.isRootCanvas) {
                root = root.rootCanvas;
            }

            var m_camera = root.renderMode == RenderMode.ScreenSpaceOverlay ? null : root.worldCamera;
            var trRoot = root.GetComponent<RectTransform>();

            var rect = transform.rect;
            var v1 = rect.position;
            v1 = transform.TransformPoint(v1);
            v1 = RectTransformUtility.WorldToScreenPoint(m_camera, v1);

            Vector2 v;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(trRoot, v1, m_camera, out v);
            // Adding size × pivot moves the origin from the canvas pivot to its lower-left corner.
            // Example: a 1920×1080 canvas with pivot 0.5 maps its centre (0,0) to (960,540).
            v1 = v + Vector2.Scale(trRoot.rect.size, trRoot.pivot);

            var v2 = rect.max;
            v2 = transform.TransformPoint(v2);
            v2 = RectTransformUtility.WorldToScreenPoint(m_camera, v2);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(trRoot, v2, m_camera, out v);
            v2 = v + Vector2.Scale(trRoot.rect.size, trRoot.pivot);

            return new Rect(v1, v2 - v1);
        }

        /// <summary>
        /// rect.x starts at −pivot × width. Adding offsetMin + pivot × size + anchorMin ×
        /// parentSize leaves offsetMin + anchorMin × parentSize, which is the lower-left corner
        /// counted from the parent's lower-left corner.
        /// </summary>
        static Rect GetBoundInParent(this RectTransform transform) {
            var rect = transform.rect;

            // 计算相对于父对象的偏移位置
            var v = transform.offsetMin + Vector2.Scale(transform.pivot, rect.size);
            var parentTrans = transform.parent;
            if (parentTrans) {
                var trParent = parentTrans.GetComponent<RectTransform>();
                if (trParent) {
                    v += Vector2.Scale(transform.anchorMin, trParent.rect.size);
                }
            }
            rect.x += v.x;
            rect.y += v.y;

            return rect;
        }

        /// <summary>
        /// When the direct parent is the target, the rect is counted from the parent's lower-left
        /// corner. Otherwise it is converted into the target's pivot-based local space. With a null
        /// target or no canvas it stays in root-canvas units.
        /// </summary>
        public static Rect GetBounds(this RectTransform transform, RectTransform targetCoordinator) {
            if (transform.parent == targetCoordinator) {
                return GetBoundInParent(transform);
            }
            var screen = transform.GetScreenBounds();
            var canvas = transform.GetRootCanvas();
            if (targetCoordinator && canvas) {
                var trRoot = canvas.transform as RectTransform;
                screen.min = trRoot.canvas_to_local(targetCoordinator, screen.min);
                screen.max = trRoot.canvas_to_local(targetCoordinator, screen.max);
            }
            return screen;
        }

        // A point in root canvas space, counted from the canvas's lower-left corner, in the local
        // space of target.
        static Vector2 canvas_to_local(this RectTransform root, RectTransform target, Vector2 point) {
            // Subtracting size × pivot undoes the lower-left shift that GetScreenBounds adds,
            // before the point goes through world space.
            return target.InverseTransformPoint(root.TransformPoint(point - Vector2.Scale(root.rect.size, root.pivot)));
        }

        static Canvas GetRootCanvas(this RectTransform transform) {
            var root = transform.GetComponentInParent<Canvas>();

            if (!root) {
                return null;
            }

            if (!root.isRootCanvas) {
                root = root.rootCanvas;
            }
            return root;
        }

        /// <summary>
        /// The target's centre and half its size are passed as the screen point and the offset. The
        /// element is then placed just beside the target, on the side that interal_adjust_postion
        /// picks.
        /// </summary>
        public static void Snap(this RectTransform transform, RectTransform target) {
            var root = transform.GetRootCanvas();

            if (root) {
                // 计算对方的中心点形成的偏移量
                var screen = target.GetScreenBounds();

                // 转换到当前坐标系
                var v2 = screen.center;
                var v1 = screen.size * 0.5f;
                transform.Snap(root.transform as RectTransform, v2, v1);
            }
        }

        /// <summary>
        /// axis 0 moves only x and axis 1 moves only y. Any other value fails on the Vector2
        /// indexer.
        /// </summary>
        public static void Snap(this RectTransform transform, RectTransform target, int axis) {
            var root = transform.GetRootCanvas();

            if (root) {
                // 计算对方的中心点形成的偏移量
                var screen = target.GetScreenBounds();

                // 转换到当前坐标系
                var v2 = screen.center;
                var v1 = screen.size * 0.5f;
                transform.internal_snap(root.transform as RectTransform, v2, v1, axis);
            }
        }

        public static void Snap(this RectTransform transform, Vector2 screen, Vector2 offset) {
            var root = transform.GetRootCanvas();
            if (root) {
                transform.Snap(root.transform as RectTransform, screen, offset);
            }
        }

        public static void Snap(this RectTransform transform, Vector2 screen, Vector2 offset, int axis) {
            var root = transform.GetRootCanvas();
            if (root) {
                transform.internal_snap(root.transform as RectTransform, screen, offset, axis);
            }
        }
        /// <summary>
        /// Both axes are adjusted in root-canvas units. They are converted to the parent's
        /// lower-left space only when the parent is not the root.
        /// </summary>
        static void Snap(this RectTransform transform, RectTransform root, Vector2 screen, Vector2 offset) {
            if (transform && root) {
                var rootCanvasRect = root.rect;
                var rootCanvasSize = rootCanvasRect.size;
                var selfRect = transform.rect;
                var selfSize = selfRect.size;

                screen.x = interal_adjust_postion(screen.x, rootCanvasSize.x, selfSize.x, offset.x);
                screen.y = interal_adjust_postion(screen.y, rootCanvasSize.y, selfSize.y, offset.y);

                // 若父级坐标系与当前父级坐标系不一样的话，需要进行坐标转换
                var p = transform.parent as RectTransform;
                if (p != root && p && p != null) {
                    screen = root.canvas_to_local(p, screen) + Vector2.Scale(p.pivot, p.rect.size);
                }

                // Insets from Left and Bottom reset the anchors to that edge but keep the current
                // width and height.
                transform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, screen.x, selfRect.width);
                transform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, screen.y, selfRect.height);
            }
        }

        static void internal_snap(this RectTransform transform, RectTransform root, Vector2 screen, Vector2 offset, int axis) {
            if (transform && root) {
                var rootCanvasRect = root.rect;
                var rootCanvasSize = rootCanvasRect.size;
                var selfRect = transform.rect;
                var selfSize = selfRect.size;
                var screenPos = screen[axis];
                var rootCanvasLen = rootCanvasSize[axis];
                var selfLen = selfSize[axis];
                var off = offset[axis];
                var newpos = interal_adjust_postion(screenPos, rootCanvasLen, selfLen, off);
                var p = transform.parent as RectTransform;
                if (p != root && p) {
                    // The untouched axis keeps its value from screen, so that the conversion to
                    // the parent's space still gets a full point.
                    var pt = screen;
                    pt[axis] = newpos;
                    newpos = (root.canvas_to_local(p, pt) + Vector2.Scale(p.pivot, p.rect.size))[axis];
                }

                var edge = axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Bottom;
                transform.SetInsetAndSizeFromParentEdge(edge, newpos, selfSize[axis]);
            }
        }

        /// <summary>
        /// 计算调整后的位置
        /// </summary>
        /// <param name="screen">The screen position.</param>
        /// <param name="canvas">The canvas length.</param>
        /// <param name="size">The element length.</param>
        /// <param name="offset">The offset.</param>
        /// <returns></returns>
        static float interal_adjust_postion(float screen, float canvas, float size, float offset) {
            // 假设中心点不在屏幕中心点上
            // 计算偏移
            var v = screen;
            if (v < canvas * 0.5f) {
                v += offset;//向右移动组件的一半宽度，就能对齐边缘
            } else {
                v -= size + offset;
            }

            if (v < 0) {
                v = 0;
            }

            // The upper clamp runs last. If size is larger than canvas, v becomes negative, and
            // the element is aligned to the far edge instead of to 0.
            if (v + size > canvas) {
                v = canvas - size;
            }

            return v;
        }

        /// <summary>
        /// 以父节点为坐标轴，布局子节点的位置
        /// 同样的逻辑也可以使用xy轴分开
        /// localPosition计算的是相对于布局锚点（最终显示的位置）的值
        /// </summary>
        /// <param name="parent">父节点</param>
        /// <param name="child">子节点</param>
        /// <param name="localPosition">相对于布局锚点（最终显示的位置）的值</param>
        public static void Place(this RectTransform parent, RectTransform child, Vector2 localPosition) {
            // localPosition is counted from the parent's pivot. It is first moved to the
            // lower-left corner, clamped inside the parent, and then turned into an offset from
            // the child's anchorMin point.
            Vector2 parentSize = parent.rect.size;
            //计算子节点的pivot坐标
            localPosition.x += parentSize.x * parent.pivot.x;
            localPosition.y += parentSize.y * parent.pivot.y;
            //把子节点的pivot坐标限制到转换后的父节点pivot左下坐标和右上坐标之间
            localPosition.x = Mathf.Clamp(localPosition.x, 0, parentSize.x);
            localPosition.y = Mathf.Clamp(localPosition.y, 0, parentSize.y);
            //初始为左下对齐模式，计算子节点锚点和父节点左下角的距离
            Vector2 pos = Vector2.zero;
            pos.x = localPosition.x - parentSize.x * child.anchorMin.x;
            pos.y = localPosition.y - parentSize.y * child.anchorMin.y;
            //计算子节点左下角相对于父节点锚点的最小值坐标
            Vector3 min = new Vector3();
            min.x = parentSize.x * (0 - child.anchorMin.x) + child.sizeDelta.x * child.pivot.x;
            min.y = parentSize.y * (0 - child.anchorMin.y) + child.sizeDelta.y * child.pivot.y;
            //计算子节点右上角相对于父节点锚点的最大值坐标
            Vector3 max = new Vector3();
            max.x = parentSize.x * (1 - child.anchorMin.x) - child.sizeDelta.x * child.pivot.x;
            max.y = parentSize.y * (1 - child.anchorMin.y) - child.sizeDelta.y * child.pivot.y;
            //限制子节点锚点的位置在父节点锚点的最大最小值坐标之间
            pos.x = Mathf.Clamp(pos.x, min.x, max.x);
            pos.y = Mathf.Clamp(pos.y, min.y, max.y);
            //修改后的子节点的锚点位置
            child.anchoredPosition = pos;
        }
    }
}
