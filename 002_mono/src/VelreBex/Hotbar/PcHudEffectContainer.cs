/*
 * Scales this object in x and y by min(1, 44 / the larger side of the parent rect times the
 * parent's localScale), so it can shrink but never grow. The scale is captured once, at Awake or
 * at the first ApplyNow, and each ratio is applied to that captured scale, so repeated calls do
 * not compound. It runs again on enable and whenever children are added or removed.
 */
using UnityEngine;

namespace VelreBex.Hotbar
{
    [DisallowMultipleComponent]
    internal sealed class PcHudEffectContainer : MonoBehaviour
    {
        private Vector3 authoredScale;
        private bool scaleCaptured;

        private void Awake()
        {
            CaptureScale();
        }

        private void OnEnable()
        {
            ApplyNow(44f);
        }

        private void OnTransformChildrenChanged()
        {
            ApplyNow(44f);
        }

        private void CaptureScale()
        {
            if (scaleCaptured)
            {
                return;
            }

            authoredScale = transform.localScale;
            scaleCaptured = true;
        }

        internal void ApplyNow(float targetExtent = 44f)
        {
            CaptureScale();

            RectTransform rect = transform.parent as RectTransform;
            if (rect == null)
            {
                return;
            }

            // Extents use only the parent's rect size times its localScale; e.g. a 100×60 rect at
            // scale 0.5 gives 50 and 30, so the ratio is min(1, 44/50) = 0.88.
            float lossyWidth = Mathf.Abs(rect.rect.width * rect.transform.localScale.x);
            float lossyHeight = Mathf.Abs(rect.rect.height * rect.transform.localScale.y);
            float maximumLossyExtent = Mathf.Max(lossyWidth, lossyHeight);
            // A near-zero extent falls back to a ratio of 1 to avoid dividing by zero.
            float ratio = maximumLossyExtent > 0.001f
                ? Mathf.Min(1f, targetExtent / maximumLossyExtent)
                : 1f;

            // z keeps the captured value unscaled.
            transform.localScale = new Vector3(
                authoredScale.x * ratio,
                authoredScale.y * ratio,
                authoredScale.z);
        }
    }
}
