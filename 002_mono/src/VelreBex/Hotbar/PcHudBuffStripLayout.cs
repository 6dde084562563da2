/*
 * Pins a buff strip's bottom-right corner to a point just inside a target panel's bottom-right
 * corner, and sets each direct child of its "UI Container" to bottom-right anchors and pivot.
 * Configure supplies the panel and runs the layout once; OnEnable and LateUpdate then re-apply it
 * every frame, so other code that moves or re-anchors the strip is overridden. Each step writes
 * only when a value differs. When any child or grid setting had to change, SetDirty is called once
 * on the GridLayout_Align on the same GameObject. Nothing happens until Configure has set a panel.
 */
using mono.ui.grid;
using game.ui;
using UnityEngine;

namespace VelreBex.Hotbar
{
    [DisallowMultipleComponent]
    internal sealed class PcHudBuffStripLayout : MonoBehaviour
    {
        /// <summary>
        /// Normalized (1, 0) puts x at the right edge and y at the bottom edge; it is used for
        /// pivots and anchors alike.
        /// </summary>
        private static readonly Vector2 BottomRight = new Vector2(1f, 0f);

        private RectTransform ownRect;
        private RectTransform targetPanel;
        private RectTransform content;
        /// <summary>
        /// Cached lazily by ConfigureLegacyLayout and left null when the GameObject has no
        /// GridLayout_Align, in which case the grid is never touched.
        /// </summary>
        private GridLayout_Align legacyLayout;

        public void Configure(RectTransform panel)
        {
            ownRect = transform as RectTransform;
            targetPanel = panel;
            // Found by exact child name; if it is missing or not a RectTransform, ApplyNow returns
            // early and nothing is laid out.
            content = transform.Find("UI Container") as RectTransform;
            ApplyNow();
        }

        private void Awake()
        {
            // Awake caches only the strip's own rect and its container; targetPanel is set by
            // Configure alone, so the strip stays where it is until Configure runs.
            ownRect = transform as RectTransform;
            content = transform.Find("UI Container") as RectTransform;
        }

        private void OnEnable()
        {
            ApplyNow();
        }

        private void LateUpdate()
        {
            ApplyNow();
        }

        private void ApplyNow()
        {
            if (ownRect == null || targetPanel == null || content == null)
            {
                return;
            }

            // With a bottom-right pivot, the position written below places the strip's
            // bottom-right corner on the desired point.
            if (ownRect.pivot != BottomRight)
            {
                ownRect.pivot = BottomRight;
            }

            // The point sits 24 units left of and 8 units above the panel's bottom-right corner in
            // the panel's local units, then goes to world space; e.g. a rect with x -200..200 and
            // y -50..50 gives local (176, -42).
            Vector3 desired = targetPanel.TransformPoint(new Vector3(
                targetPanel.rect.xMax - 24f,
                targetPanel.rect.yMin + 8f,
                0f));
            // A squared-distance threshold of 0.0001 ignores drift under 0.01 units, so the
            // transform is not rewritten every frame.
            if ((ownRect.position - desired).sqrMagnitude > 0.0001f)
            {
                ownRect.position = desired;
            }

            // Grid settings are checked first, so their change flag joins the per-child checks and
            // leads to a single SetDirty call.
            bool layoutChanged = ConfigureLegacyLayout();
            for (int index = 0; index < content.childCount; index++)
            {
                RectTransform child = content.GetChild(index) as RectTransform;
                // Children that are not RectTransforms are skipped and never flag a change.
                if (child == null)
                {
                    continue;
                }

                if (child.anchorMin != BottomRight)
                {
                    child.anchorMin = BottomRight;
                    layoutChanged = true;
                }

                if (child.anchorMax != BottomRight)
                {
                    child.anchorMax = BottomRight;
                    layoutChanged = true;
                }

                if (child.pivot != BottomRight)
                {
                    child.pivot = BottomRight;
                    layoutChanged = true;
                }
            }

            if (layoutChanged && legacyLayout != null)
            {
                legacyLayout.SetDirty();
            }
        }

        /// <summary>
        /// Finds the GridLayout_Align on this GameObject once, forces it enabled and sets each
        /// listed property to a fixed value, and returns true if any of them differed. It returns
        /// false when there is no such component.
        /// </summary>
        private bool ConfigureLegacyLayout()
        {
            if (legacyLayout == null)
            {
                legacyLayout = GetComponent<GridLayout_Align>();
            }

            if (legacyLayout == null)
            {
                return false;
            }

            bool changed = false;
            if (!legacyLayout.enabled)
            {
                legacyLayout.enabled = true;
                changed = true;
            }

            if (legacyLayout.directionH != GridLayoutAlign_Dll.DirectionH.LeftToRight)
            {
                legacyLayout.directionH = GridLayoutAlign_Dll.DirectionH.LeftToRight;
                changed = true;
            }

            if (legacyLayout.directionV != GridLayoutAlign_Dll.DirectionV.TopToBottom)
            {
                legacyLayout.directionV = GridLayoutAlign_Dll.DirectionV.TopToBottom;
                changed = true;
            }

            if (legacyLayout.margin != Vector4.zero)
            {
                legacyLayout.margin = Vector4.zero;
                changed = true;
            }

            // Unity's Vector2 inequality is an approximate comparison, so only a real difference
            // in the interval causes a write.
            Vector2 interval = new Vector2(-3f, 0f);
            if (legacyLayout.itemInterval != interval)
            {
                legacyLayout.itemInterval = interval;
                changed = true;
            }

            if (legacyLayout.size != 11)
            {
                legacyLayout.size = 11;
                changed = true;
            }

            // Width and height are compared with a 0.001 tolerance, so float rounding does not
            // trigger a write and a SetDirty every frame.
            if (Mathf.Abs(legacyLayout.columnWidth - 35f) > 0.001f)
            {
                legacyLayout.columnWidth = 35f;
                changed = true;
            }

            if (Mathf.Abs(legacyLayout.rowHeight - 35f) > 0.001f)
            {
                legacyLayout.rowHeight = 35f;
                changed = true;
            }

            if (legacyLayout.policy != GridPositionPolicy.RowFirst)
            {
                legacyLayout.policy = GridPositionPolicy.RowFirst;
                changed = true;
            }

            // Tweening is switched off; as with every other setting here, a change counts toward
            // the SetDirty call in ApplyNow.
            if (legacyLayout.useTween)
            {
                legacyLayout.useTween = false;
                changed = true;
            }

            return changed;
        }
    }
}
