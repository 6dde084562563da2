/*
 * Drives one Image from either a sprite handed in directly or an icon id given to an Icon loader.
 * Each switch first destroys any crop the binding made and hides the image. An optional
 * rectangular crop keeps the middle 68% of the sprite's width and height as a new Sprite, which
 * this binding owns and destroys on the next change or on Dispose. For loader-driven icons the
 * crop is applied later, in UpdateLoadedSprite, once the Image holds a loaded sprite.
 */
using System;
using mono.ui.elements;
using pure.ui;
using UnityEngine;
using UnityEngine.UI;

namespace VelreBex.Hotbar
{
    /// <summary>
    /// Keeps the two icon producers explicit and mutually exclusive.
    /// </summary>
    internal sealed class MuHotbarIconBinding
    {
        /// <summary>
        /// Example: a 100×80 texture rect becomes a centred 68×54.4 rect offset by (16, 12.8).
        /// </summary>
        const float RectangularIconCrop = 0.68f;

        readonly Image image;
        readonly Icon loader;
        /// <summary>
        /// The crop this binding created. Only this sprite is ever destroyed here; source and
        /// loaded sprites are not.
        /// </summary>
        Sprite generatedSprite;
        Sprite sourceSprite;
        string dynamicIconId;
        bool usesDynamicIcon;
        bool cropToRectangle;
        bool hasContent;

        public MuHotbarIconBinding(Image image, Icon loader)
        {
            this.image = image;
            this.loader = loader;
        }

        public bool HasContent => hasContent;

        public void SetSprite(Sprite sprite, bool rectangularCrop)
        {
            // An unchanged sprite, crop mode and content state returns early, so the crop is not
            // destroyed and rebuilt each call.
            if (!usesDynamicIcon && ReferenceEquals(sourceSprite, sprite) &&
                cropToRectangle == rectangularCrop && hasContent == (sprite != null))
                return;

            BeginTransition();
            usesDynamicIcon = false;
            sourceSprite = sprite;
            dynamicIconId = null;
            cropToRectangle = rectangularCrop;
            hasContent = sprite != null;

            if (loader != null)
            {
                loader.enabled = false;
                ((IValueField<string>)loader).SetValue(string.Empty);
            }

            if (image != null)
            {
                image.preserveAspect = false;
                image.type = Image.Type.Simple;
                image.sprite = rectangularCrop ? CreateRectangularCrop(sprite) : sprite;
                // A sprite is owned only when the crop produced a new one. A null, rotated or
                // texture-less source comes back unchanged and nothing is owned.
                generatedSprite = image.sprite != sprite ? image.sprite : null;
                image.enabled = sprite != null;
                image.gameObject.SetActive(sprite != null);
            }
        }

        public void SetDynamic(string iconId, bool rectangularCrop)
        {
            bool hasIcon = !string.IsNullOrEmpty(iconId);
            string resolvedIcon = iconId ?? string.Empty;
            // The early return needs dynamic mode to be active already, so a switch from a direct
            // sprite always reconfigures.
            if (usesDynamicIcon && string.Equals(dynamicIconId, resolvedIcon, StringComparison.Ordinal) &&
                cropToRectangle == rectangularCrop && hasContent == hasIcon)
                return;

            BeginTransition();
            usesDynamicIcon = true;
            sourceSprite = null;
            dynamicIconId = resolvedIcon;
            cropToRectangle = rectangularCrop;
            hasContent = hasIcon;

            if (loader != null)
            {
                loader.enabled = hasIcon;
                ((IValueField<string>)loader).SetValue(resolvedIcon);
            }

            if (image != null)
            {
                image.preserveAspect = false;
                image.type = Image.Type.Simple;
                // The image is left with no sprite and disabled, and the loader is enabled only
                // when the id is non-empty.
                image.sprite = null;
                image.enabled = false;
                image.gameObject.SetActive(hasIcon);
            }
        }

        public void UpdateLoadedSprite()
        {
            // This skips when cropping is off or the image is not visible. For a direct sprite the
            // current sprite is already the crop, so the generatedSprite check below returns
            // early.
            if (!cropToRectangle || image == null || !image.enabled || !image.gameObject.activeInHierarchy)
                return;
            Sprite loaded = image.sprite;
            // Comparing with generatedSprite stops the binding from cropping its own crop again on
            // later calls.
            if (loaded == null || loaded == generatedSprite)
                return;

            // The previous crop is released before a new one replaces it, so at most one generated
            // sprite exists at a time.
            ReleaseGeneratedSprite();
            Sprite generated = CreateRectangularCrop(loaded);
            generatedSprite = generated != loaded ? generated : null;
            image.preserveAspect = false;
            image.type = Image.Type.Simple;
            image.sprite = generated;
        }

        public void Dispose()
        {
            ReleaseGeneratedSprite();
        }

        void BeginTransition()
        {
            ReleaseGeneratedSprite();
            if (image != null) image.gameObject.SetActive(false);
        }

        static Sprite CreateRectangularCrop(Sprite source)
        {
            if (source == null || source.texture == null) return source;
            // Do not reinterpret rotated atlas rectangles as if they were upright.
            if (source.packed && source.packingRotation != SpritePackingRotation.None)
                return source;
            Rect rect;
            // Reading textureRect can throw UnityException; in that case the sprite is used
            // without a crop.
            try { rect = source.textureRect; }
            catch (UnityException) { return source; }

            // Max(1) keeps each side at least one pixel for very small sprites.
            float width = Mathf.Max(1f, rect.width * RectangularIconCrop);
            float height = Mathf.Max(1f, rect.height * RectangularIconCrop);
            Rect cropped = new Rect(
                rect.x + (rect.width - width) * 0.5f,
                rect.y + (rect.height - height) * 0.5f,
                width,
                height);
            Sprite sprite = Sprite.Create(
                source.texture, cropped, new Vector2(.5f, .5f),
                source.pixelsPerUnit, 0, SpriteMeshType.FullRect, Vector4.zero, false);
            sprite.name = source.name + "_pc_rect";
            return sprite;
        }

        void ReleaseGeneratedSprite()
        {
            if (generatedSprite == null) return;
            var sprite = generatedSprite;
            generatedSprite = null;
            // Destroy is not allowed outside play mode, so DestroyImmediate is used there.
            if (Application.isPlaying) UnityEngine.Object.Destroy(sprite);
            else UnityEngine.Object.DestroyImmediate(sprite);
        }
    }
}
