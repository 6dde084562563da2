/*
 * Passes each direct child, with the stored cell width (58 until Configure sets another), to
 * PcHudIconLayout.NormalizeIcon on enable, on Configure and whenever the list of children changes.
 */
using UnityEngine;

namespace VelreBex.Hotbar
{
    [DisallowMultipleComponent]
    internal sealed class PcHudIconContainer : MonoBehaviour
    {
        private float cellWidth = 58f;

        public void Configure(float width)
        {
            cellWidth = width;
            NormalizeChildren();
        }

        private void OnEnable()
        {
            NormalizeChildren();
        }

        private void OnTransformChildrenChanged()
        {
            NormalizeChildren();
        }

        private void NormalizeChildren()
        {
            Transform tray = transform;
            for (int index = 0; index < tray.childCount; index++)
            {
                // A child that is not a RectTransform is passed in as null.
                PcHudIconLayout.NormalizeIcon(tray.GetChild(index) as RectTransform, cellWidth);
            }
        }
    }
}
