/*
 * Takes an icon name as its string value, strips any folder path and .png extension, and either
 * applies a matching layout entry or forwards a _Textless variant of the name to spriteTarget. A
 * layout matches on the icon name, ignoring case. When the layout has a sprite asset and artRect
 * has a PImage, the asset is set on that image; otherwise the layout's sprite name is forwarded.
 * In both cases artRect is then sized, positioned and scaled from the layout. The IUIElement name
 * and transform come from this component.
 */
using System;
using main;
using VelreBex.Hotbar;
using pure.ui;
using UnityEngine;
using UnityEngine.EventSystems;

namespace mono.ui.elements
{
    // Keeps decorative-letter HUD icons stable: cooldown/tooltip/drag state can
    // use a whole-icon sprite, while normal runtime selections resolve a
    // textless background/shape layer without touching shared PC UI assets.
    [DisallowMultipleComponent]
    public sealed class HudIconDynamicArt : UIBehaviour, IUIElement, IValueField<string>
    {
        /// <summary>
        /// Used only if it implements IValueField&lt;string&gt;; otherwise sprite names are
        /// dropped.
        /// </summary>
        public Component spriteTarget;
        public RectTransform artRect;
        /// <summary>
        /// The first entry whose icon matches wins when several match.
        /// </summary>
        public HudIconArtLayout[] layouts;

        [SerializeField]
        private string _value;

        string IUIElement.name
        {
            get { return name; }
        }

        Transform IUIElement.transform
        {
            get { return transform; }
        }

        void IValueField<string>.SetValue(string value)
        {
            // Example: "ui\\hud/Potion.png" becomes "Potion".
            _value = Normalize(value);
            HudIconArtLayout layout;
            if (TryGetLayout(_value, out layout))
            {
                var image = artRect == null ? null : artRect.GetComponent<PImage>();
                if (layout.spriteAsset != null && image != null)
                {
                    image.enabled = true;
                    image.sprite = layout.spriteAsset;
                }
                else
                {
                    SetSprite(layout.sprite);
                }
                if (artRect != null)
                {
                    // A scale of zero or less counts as 1.
                    var scale = layout.scale <= 0f ? 1f : layout.scale;
                    // On desktop the size comes from PcHudIconLayout.FitVisualSize with the scale;
                    // elsewhere the layout size is used as is.
                    artRect.sizeDelta = UiPlatformProfile.IsDesktop
                        ? PcHudIconLayout.FitVisualSize(layout.size, scale)
                        : layout.size;
                    artRect.anchoredPosition = layout.position;
                    artRect.localScale = new Vector3(scale, scale, 1f);
                }
                return;
            }

            // Without a layout, "Potion" is forwarded as "Potion_Textless"; names that already end
            // in _Textless, in any case, are left as they are.
            SetSprite(EnsureTextlessSuffix(_value));
        }

        string IValueField<string>.GetValue()
        {
            // Returns an empty string instead of null before any value is set.
            return _value ?? string.Empty;
        }

        private bool TryGetLayout(string icon, out HudIconArtLayout result)
        {
            if (layouts != null)
            {
                for (var i = 0; i < layouts.Length; ++i)
                {
                    var layout = layouts[i];
                    if (string.Equals(
                            layout.icon,
                            icon,
                            StringComparison.OrdinalIgnoreCase))
                    {
                        result = layout;
                        return true;
                    }
                }
            }

            result = default(HudIconArtLayout);
            return false;
        }

        private bool SetSprite(string sprite)
        {
            // Returns false, changing nothing, when the target lacks the interface or the name is
            // null or empty.
            var sink = spriteTarget as IValueField<string>;
            if (sink != null && !string.IsNullOrEmpty(sprite))
            {
                sink.SetValue(sprite);
                return true;
            }

            return false;
        }

        private static string Normalize(string value)
        {
            // Backslashes become slashes first so both kinds of separator are stripped.
            var normalized = (value ?? string.Empty).Replace('\\', '/');
            var separator = normalized.LastIndexOf('/');
            if (separator >= 0)
            {
                normalized = normalized.Substring(separator + 1);
            }

            if (normalized.EndsWith(
                    ".png",
                    StringComparison.OrdinalIgnoreCase))
            {
                // Removes the four characters of the extension, whatever their case.
                normalized = normalized.Substring(0, normalized.Length - 4);
            }

            return normalized;
        }

        private static string EnsureTextlessSuffix(string value)
        {
            return value.EndsWith(
                "_Textless",
                StringComparison.OrdinalIgnoreCase)
                ? value
                : value + "_Textless";
        }
    }
}
