/*
 * Passes this object's RectTransform to PcHudIconLayout.NormalizeChatButtonForValidation when the
 * component is enabled and again in every LateUpdate, so any change made elsewhere during a frame
 * is reapplied afterwards.
 */
using UnityEngine;

namespace VelreBex.Hotbar
{
    [DisallowMultipleComponent]
    internal sealed class PcHudChatIconNormalized : MonoBehaviour
    {
        private RectTransform ownRect;

        private void Awake()
        {
            ownRect = transform as RectTransform;
        }

        private void OnEnable()
        {
            PcHudIconLayout.NormalizeChatButtonForValidation(ownRect);
        }

        private void LateUpdate()
        {
            PcHudIconLayout.NormalizeChatButtonForValidation(ownRect);
        }
    }
}
