/*
 * Calls PcHudIconLayout.ApplyDimensionsOnly on this object's RectTransform in every LateUpdate,
 * with a cell width of 58 unless Configure sets another. A new width takes effect on the next
 * LateUpdate.
 */
using UnityEngine;

namespace VelreBex.Hotbar
{
    [DisallowMultipleComponent]
    internal sealed class PcHudIconNormalized : MonoBehaviour
    {
        private RectTransform ownRect;
        private float cellWidth = 58f;

        private void Awake()
        {
            ownRect = transform as RectTransform;
        }

        public void Configure(float width)
        {
            cellWidth = width;
        }

        private void LateUpdate()
        {
            PcHudIconLayout.ApplyDimensionsOnly(ownRect, cellWidth);
        }
    }
}
