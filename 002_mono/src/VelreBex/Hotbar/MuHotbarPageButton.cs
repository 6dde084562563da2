/*
 * Runs the hotbar's page-switch button: a click asks the owning MuHotbarView for the next slot
 * page, and SetPage redraws the arrow for the page now shown. Initialize must run first to store
 * the owner and attach the click listener once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VelreBex.Hotbar
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Button))]
    public sealed class MuHotbarPageButton : MonoBehaviour
    {
        [SerializeField] Button button;
        [SerializeField] RawImage arrowGraphic;
        [SerializeField] Rect forwardUvRect;
        [SerializeField] Rect backUvRect;
        MuHotbarView owner;
        bool listenerRegistered;

        internal void Initialize(MuHotbarView hotbar)
        {
            owner = hotbar;
            if (button == null) button = GetComponent<Button>();
            // When no arrow is assigned, the first RawImage found on this object or its children
            // is used.
            if (arrowGraphic == null) arrowGraphic = GetComponentInChildren<RawImage>();
            if (arrowGraphic != null)
                arrowGraphic.gameObject.SetActive(true);
            if (button != null && !listenerRegistered)
            {
                button.onClick.AddListener(HandleClick);
                listenerRegistered = true;
            }
        }

        internal void SetPage(int pageIndex)
        {
            if (arrowGraphic == null) return;
            // Page 0 shows the forward UV rect and any other page shows the back rect.
            arrowGraphic.uvRect = pageIndex == 0 ? forwardUvRect : backUvRect;
            var rect = arrowGraphic.rectTransform;
            // The arrow is stretched to fill the button exactly, with its pivot centred so the
            // flip below mirrors it in place.
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.anchoredPosition = Vector2.zero;
            rect.sizeDelta = Vector2.zero;
            rect.pivot = new Vector2(0.5f, 0.5f);
            Vector3 scale = arrowGraphic.rectTransform.localScale;
            // Abs keeps the sign from building up across calls. Example: a scale of 1 becomes −1
            // for page 1 and 1 again for page 0.
            scale.x = Mathf.Abs(scale.x) * (pageIndex == 0 ? 1f : -1f);
            arrowGraphic.rectTransform.localScale = scale;
        }

        void OnDestroy()
        {
            if (button != null && listenerRegistered) button.onClick.RemoveListener(HandleClick);
        }

        void HandleClick()
        {
            if (owner != null) owner.NextSlotPage();
        }
    }
}
