/*
 * Keeps this frame aligned with a sibling named "battlelist": it copies the list's anchors and
 * pivot and places itself at the list's anchored position moved 3 units down. References are
 * cached on Awake, on OnEnable and on parent changes, because the sibling lookup depends on the
 * current parent. The alignment is applied on Awake, on OnEnable and in every LateUpdate, writing
 * only values that differ.
 */
using UnityEngine;

namespace VelreBex.Hotbar
{
    [DisallowMultipleComponent]
    public sealed class StatusPanelBackgroundFollower : MonoBehaviour
    {
        /// <summary>
        /// Added to the list's anchoredPosition; because anchors and pivot are copied first, both
        /// positions share the same reference, so the frame ends up 3 units lower.
        /// </summary>
        private static readonly Vector2 FrameOffset = new Vector2(0f, -3f);

        private RectTransform frame;
        private RectTransform list;

        private void Awake()
        {
            CacheReferences();
            ApplyNow();
        }

        private void OnEnable()
        {
            CacheReferences();
            ApplyNow();
        }

        private void OnTransformParentChanged()
        {
            // Only refreshes the references; the next LateUpdate applies the alignment again.
            CacheReferences();
        }

        private void LateUpdate()
        {
            ApplyNow();
        }

        private void CacheReferences()
        {
            frame = transform as RectTransform;
            // With no parent, or no sibling of that name, list is null and ApplyNow does nothing.
            list = transform.parent == null
                ? null
                : transform.parent.Find("battlelist") as RectTransform;
        }

        private void ApplyNow()
        {
            if (frame == null || list == null)
            {
                return;
            }

            if (frame.anchorMin != list.anchorMin)
            {
                frame.anchorMin = list.anchorMin;
            }

            if (frame.anchorMax != list.anchorMax)
            {
                frame.anchorMax = list.anchorMax;
            }

            if (frame.pivot != list.pivot)
            {
                frame.pivot = list.pivot;
            }

            Vector2 desiredPosition = list.anchoredPosition + FrameOffset;
            // A squared threshold of 0.0001 ignores drift under 0.01 units.
            if ((frame.anchoredPosition - desiredPosition).sqrMagnitude > 0.0001f)
            {
                frame.anchoredPosition = desiredPosition;
            }
        }
    }
}
