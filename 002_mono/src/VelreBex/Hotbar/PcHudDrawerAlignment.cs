/*
 * Moves a drawer every frame so that the top-right of its visible content sits 6 units below the
 * bottom-right corner of a target cell. SetTarget stores the cell and aligns at once; OnEnable and
 * LateUpdate repeat the alignment. The visible top-right is the largest x and the largest y over
 * the world corners of the active children of "UI Container". When there are no such children, the
 * drawer's own top-right corner is used. The three corner arrays are reused, so each pass fills
 * them in place instead of creating new ones.
 */
using UnityEngine;

namespace VelreBex.Hotbar
{
    [DisallowMultipleComponent]
    internal sealed class PcHudDrawerAlignment : MonoBehaviour
    {
        private const float Gap = 6f;
        private readonly Vector3[] cellCorners = new Vector3[4];
        private readonly Vector3[] drawerCorners = new Vector3[4];
        private readonly Vector3[] itemCorners = new Vector3[4];
        private RectTransform lowerRightCell;

        public void SetTarget(RectTransform target)
        {
            lowerRightCell = target;
            AlignNow();
        }

        private void OnEnable()
        {
            AlignNow();
        }

        private void LateUpdate()
        {
            AlignNow();
        }

        private void AlignNow()
        {
            RectTransform drawer = transform as RectTransform;
            if (drawer == null || lowerRightCell == null)
            {
                return;
            }

            // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that
            // order, so index 3 is the cell's bottom-right and index 2 is the drawer's top-right.
            lowerRightCell.GetWorldCorners(cellCorners);
            drawer.GetWorldCorners(drawerCorners);

            // The gap passes through the cell's transform so it scales with the cell; e.g. a cell
            // at scale 0.5 gives a world offset of 3 downward.
            Vector3 verticalGap = lowerRightCell.TransformVector(new Vector3(0f, -Gap, 0f));
            Vector3 target = cellCorners[3] + verticalGap;
            Vector3 visibleTopRight = drawerCorners[2];
            TryGetVisibleContentTopRight(ref visibleTopRight);

            // Shifting by the difference moves the whole drawer with its children, so the measured
            // corner lands exactly on the target.
            drawer.position += target - visibleTopRight;
        }

        /// <summary>
        /// Replaces topRight's x and y, keeping its z, and returns true only when at least one
        /// active RectTransform child exists; otherwise topRight keeps the value the caller passed
        /// in.
        /// </summary>
        private bool TryGetVisibleContentTopRight(ref Vector3 topRight)
        {
            Transform container = transform.Find("UI Container");
            if (container == null)
            {
                return false;
            }

            bool found = false;
            float maximumX = float.NegativeInfinity;
            float maximumY = float.NegativeInfinity;
            for (int index = 0; index < container.childCount; index++)
            {
                RectTransform item = container.GetChild(index) as RectTransform;
                // Inactive items are skipped so that hidden slots do not widen the measured
                // bounds.
                if (item == null || !item.gameObject.activeInHierarchy)
                {
                    continue;
                }

                item.GetWorldCorners(itemCorners);
                for (int corner = 0; corner < itemCorners.Length; corner++)
                {
                    maximumX = Mathf.Max(maximumX, itemCorners[corner].x);
                    maximumY = Mathf.Max(maximumY, itemCorners[corner].y);
                }

                found = true;
            }

            if (found)
            {
                topRight = new Vector3(maximumX, maximumY, topRight.z);
            }

            return found;
        }
    }
}
