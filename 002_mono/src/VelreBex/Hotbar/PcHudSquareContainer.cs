/*
 * On enable, on child changes and in every LateUpdate, sets each RectTransform below this object
 * to a 44 by 44 local size through PcHudIconLayout.SetLocalSize, inactive and nested ones
 * included. It then moves each direct child's world center onto the center of this object's rect.
 */
using UnityEngine;

namespace VelreBex.Hotbar
{
    [DisallowMultipleComponent]
    internal sealed class PcHudSquareContainer : MonoBehaviour
    {
        private void OnEnable()
        {
            Apply44();
        }

        private void OnTransformChildrenChanged()
        {
            Apply44();
        }

        private void LateUpdate()
        {
            Apply44();
        }

        private void Apply44()
        {
            // Passing true includes inactive descendants; the array also holds this object's own
            // RectTransform, which the check below leaves out.
            RectTransform[] descendants = GetComponentsInChildren<RectTransform>(true);
            for (int index = 0; index < descendants.Length; index++)
            {
                RectTransform child = descendants[index];
                if (child != transform)
                {
                    PcHudIconLayout.SetLocalSize(child, 44f, 44f);
                }
            }

            // The sizing above runs even when this object has no RectTransform; only the centring
            // needs one.
            RectTransform container = transform as RectTransform;
            if (container == null)
            {
                return;
            }

            // rect.center is in local space, so TransformPoint converts it to the world point the
            // children are centred on.
            Vector3 center = container.TransformPoint(new Vector3(
                container.rect.center.x,
                container.rect.center.y,
                0f));

            for (int index = 0; index < transform.childCount; index++)
            {
                RectTransform child = transform.GetChild(index) as RectTransform;
                if (child != null)
                {
                    PcHudIconLayout.SetWorldCenter(child, center);
                }
            }
        }
    }
}
